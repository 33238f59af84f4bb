/*
 * Fills a CMSContext with reference data read from the Templates/TemplateData.xml file under
 * Globals.CurrentPath. The single method loads the XML and finds the first Data element. It then
 * walks a fixed sequence of named sections, turning each record into a new model entity that is
 * added to the matching context collection. Most sections hold names in five languages plus a few
 * optional flags, orders or symbols, while letters, meeting types with their ordered topics, and
 * drawing options have their own shapes. Entities are only added to the context here and no save
 * call is made; existing content is not checked, so each call adds a fresh set.
 */
using CMS.Model;
using System.Data;
using System.Xml;

namespace CMS.Config.Helpers
{
  /// <summary>
  /// Static holder for the template import that keeps no state between calls; every value it
  /// produces goes into the context passed in.
  /// </summary>
  static class TemplateHelper
  {
    /// <summary>
    /// Reads the whole template file in one pass and adds entities to the context as it goes, so if
    /// a later section throws, the entities already added stay in the context. Globals.CurrentPath
    /// must contain a Templates folder holding the file.
    /// </summary>
    public static void AddTemplateData(CMSContext context)
    {
      // Path.Combine joins the three parts with the platform separator, so a base of C:\App gives
      // C:\App\Templates\TemplateData.xml.
      var filePath = System.IO.Path.Combine(Globals.CurrentPath, "Templates", "TemplateData.xml");

      XmlDocument xmlDocument = new XmlDocument();
      // Load reads and parses the entire file, so a missing file or malformed XML throws here
      // before anything is added to the context.
      xmlDocument.Load(filePath);

      // GetElementsByTagName searches all descendants, so Data need not be the root element; only
      // the first match in document order is used below.
      var els = xmlDocument.GetElementsByTagName("Data");
      // Without a Data element there is nothing to import, so the method stops with a
      // DataException instead of adding an empty set.
      if (els.Count == 0) throw new DataException("Wrong file format.");
      var element = (els[0] as XmlElement);
      // Each lookup section is optional: when its tag is absent, Count is 0 and that collection
      // gets no new rows. Only the first section with the tag is read, and because the search is
      // recursive, that section may sit at any depth under Data.
      var languagesels = element.GetElementsByTagName("Languages");
      if (languagesels.Count > 0)
      {
        // Every child node of the section becomes one Language, and child names are not checked,
        // so any element name works as a record wrapper.
        foreach (var languageel in (languagesels[0] as XmlElement).ChildNodes)
        {
          var language = new Language();
          // The entity is added before its properties are filled, and the assignments below still
          // land on the same instance the collection holds.
          context.Languages.Add(language);
          // GetSubText is an extension on XmlElement that reads a named child's text. The five
          // Name fields in DE, EN, FR, ES, IT order repeat in most sections below.
          language.NameDE = (languageel as XmlElement).GetSubText("NameDE");
          language.NameEN = (languageel as XmlElement).GetSubText("NameEN");
          language.NameFR = (languageel as XmlElement).GetSubText("NameFR");
          language.NameES = (languageel as XmlElement).GetSubText("NameES");
          language.NameIT = (languageel as XmlElement).GetSubText("NameIT");
        }
      }
      var countriesels = element.GetElementsByTagName("Countries");
      if (countriesels.Count > 0)
      {
        // Countries follow the same shape as Languages: one entity per child node, carrying the
        // five names.
        foreach (var countryel in (countriesels[0] as XmlElement).ChildNodes)
        {
          var country = new Country();
          context.Countries.Add(country);
          country.NameDE = (countryel as XmlElement).GetSubText("NameDE");
          country.NameEN = (countryel as XmlElement).GetSubText("NameEN");
          country.NameFR = (countryel as XmlElement).GetSubText("NameFR");
          country.NameES = (countryel as XmlElement).GetSubText("NameES");
          country.NameIT = (countryel as XmlElement).GetSubText("NameIT");
        }
      }
      var companycategorysels = element.GetElementsByTagName("CompanyCategories");
      if (companycategorysels.Count > 0)
      {
        foreach (var companycategoryel in (companycategorysels[0] as XmlElement).ChildNodes)
        {
          var companycategory = new CompanyCategory();
          context.CompanyCategories.Add(companycategory);
          companycategory.NameDE = (companycategoryel as XmlElement).GetSubText("NameDE");
          companycategory.NameEN = (companycategoryel as XmlElement).GetSubText("NameEN");
          companycategory.NameFR = (companycategoryel as XmlElement).GetSubText("NameFR");
          companycategory.NameES = (companycategoryel as XmlElement).GetSubText("NameES");
          companycategory.NameIT = (companycategoryel as XmlElement).GetSubText("NameIT");
          // The three flags are optional. GetSubBoolean returns a nullable bool, and when it is
          // null the property keeps whatever value the new CompanyCategory already has. Each flag
          // is read twice, once for the test and once for the value.
          if ((companycategoryel as XmlElement).GetSubBoolean("IsSub") != null) companycategory.IsSub = (companycategoryel as XmlElement).GetSubBoolean("IsSub").Value;
          if ((companycategoryel as XmlElement).GetSubBoolean("IsInternal") != null) companycategory.IsInternal = (companycategoryel as XmlElement).GetSubBoolean("IsInternal").Value;
          if ((companycategoryel as XmlElement).GetSubBoolean("IsClient") != null) companycategory.IsClient = (companycategoryel as XmlElement).GetSubBoolean("IsClient").Value;
        }
      }
      var deficiencytypesels = element.GetElementsByTagName("DeficiencyTypes");
      if (deficiencytypesels.Count > 0)
      {
        foreach (var deficiencytypeel in (deficiencytypesels[0] as XmlElement).ChildNodes)
        {
          var deficiencytype = new DeficiencyType();
          context.DeficiencyTypes.Add(deficiencytype);
          deficiencytype.NameDE = (deficiencytypeel as XmlElement).GetSubText("NameDE");
          deficiencytype.NameEN = (deficiencytypeel as XmlElement).GetSubText("NameEN");
          deficiencytype.NameFR = (deficiencytypeel as XmlElement).GetSubText("NameFR");
          deficiencytype.NameES = (deficiencytypeel as XmlElement).GetSubText("NameES");
          deficiencytype.NameIT = (deficiencytypeel as XmlElement).GetSubText("NameIT");
        }
      }
      var deficiencystatussels = element.GetElementsByTagName("DeficiencyStatuses");
      if (deficiencystatussels.Count > 0)
      {
        foreach (var deficiencystatusel in (deficiencystatussels[0] as XmlElement).ChildNodes)
        {
          var deficiencystatus = new DeficiencyStatus();
          context.DeficiencyStatuses.Add(deficiencystatus);
          deficiencystatus.NameDE = (deficiencystatusel as XmlElement).GetSubText("NameDE");
          deficiencystatus.NameEN = (deficiencystatusel as XmlElement).GetSubText("NameEN");
          deficiencystatus.NameFR = (deficiencystatusel as XmlElement).GetSubText("NameFR");
          deficiencystatus.NameES = (deficiencystatusel as XmlElement).GetSubText("NameES");
          deficiencystatus.NameIT = (deficiencystatusel as XmlElement).GetSubText("NameIT");
          // Unlike the CompanyCategory flags, a missing DeficiencyClosed is written explicitly as
          // false through the null-coalescing operator.
          deficiencystatus.DeficiencyClosed = (deficiencystatusel as XmlElement).GetSubBoolean("DeficiencyClosed") ?? false;
        }
      }
      var opportunitystatussels = element.GetElementsByTagName("OpportunityStatuses");
      if (opportunitystatussels.Count > 0)
      {
        foreach (var opportunitystatusel in (opportunitystatussels[0] as XmlElement).ChildNodes)
        {
          var opportunitystatus = new OpportunityStatus();
          context.OpportunityStatuses.Add(opportunitystatus);
          opportunitystatus.NameDE = (opportunitystatusel as XmlElement).GetSubText("NameDE");
          opportunitystatus.NameEN = (opportunitystatusel as XmlElement).GetSubText("NameEN");
          opportunitystatus.NameFR = (opportunitystatusel as XmlElement).GetSubText("NameFR");
          opportunitystatus.NameES = (opportunitystatusel as XmlElement).GetSubText("NameES");
          opportunitystatus.NameIT = (opportunitystatusel as XmlElement).GetSubText("NameIT");
        }
      }
      var buildingtypesels = element.GetElementsByTagName("BuildingTypes");
      if (buildingtypesels.Count > 0)
      {
        foreach (var buildingtypeel in (buildingtypesels[0] as XmlElement).ChildNodes)
        {
          var buildingtype = new BuildingType();
          context.BuildingTypes.Add(buildingtype);
          buildingtype.NameDE = (buildingtypeel as XmlElement).GetSubText("NameDE");
          buildingtype.NameEN = (buildingtypeel as XmlElement).GetSubText("NameEN");
          buildingtype.NameFR = (buildingtypeel as XmlElement).GetSubText("NameFR");
          buildingtype.NameES = (buildingtypeel as XmlElement).GetSubText("NameES");
          buildingtype.NameIT = (buildingtypeel as XmlElement).GetSubText("NameIT");
        }
      }
      var projectstatussels = element.GetElementsByTagName("ProjectStatuses");
      if (projectstatussels.Count > 0)
      {
        foreach (var projectstatusel in (projectstatussels[0] as XmlElement).ChildNodes)
        {
          var projectstatus = new ProjectStatus();
          context.ProjectStatuses.Add(projectstatus);
          projectstatus.NameDE = (projectstatusel as XmlElement).GetSubText("NameDE");
          projectstatus.NameEN = (projectstatusel as XmlElement).GetSubText("NameEN");
          projectstatus.NameFR = (projectstatusel as XmlElement).GetSubText("NameFR");
          projectstatus.NameES = (projectstatusel as XmlElement).GetSubText("NameES");
          projectstatus.NameIT = (projectstatusel as XmlElement).GetSubText("NameIT");
        }
      }
      var contracttypesels = element.GetElementsByTagName("ContractTypes");
      if (contracttypesels.Count > 0)
      {
        foreach (var contracttypeel in (contracttypesels[0] as XmlElement).ChildNodes)
        {
          var contracttype = new ContractType();
          context.ContractTypes.Add(contracttype);
          contracttype.NameDE = (contracttypeel as XmlElement).GetSubText("NameDE");
          contracttype.NameEN = (contracttypeel as XmlElement).GetSubText("NameEN");
          contracttype.NameFR = (contracttypeel as XmlElement).GetSubText("NameFR");
          contracttype.NameES = (contracttypeel as XmlElement).GetSubText("NameES");
          contracttype.NameIT = (contracttypeel as XmlElement).GetSubText("NameIT");
        }
      }
      var tendertypesels = element.GetElementsByTagName("TenderTypes");
      if (tendertypesels.Count > 0)
      {
        foreach (var tendertypeel in (tendertypesels[0] as XmlElement).ChildNodes)
        {
          var tendertype = new TenderType();
          context.TenderTypes.Add(tendertype);
          tendertype.NameDE = (tendertypeel as XmlElement).GetSubText("NameDE");
          tendertype.NameEN = (tendertypeel as XmlElement).GetSubText("NameEN");
          tendertype.NameFR = (tendertypeel as XmlElement).GetSubText("NameFR");
          tendertype.NameES = (tendertypeel as XmlElement).GetSubText("NameES");
          tendertype.NameIT = (tendertypeel as XmlElement).GetSubText("NameIT");
        }
      }
      var certificatetypesels = element.GetElementsByTagName("CertificateTypes");
      if (certificatetypesels.Count > 0)
      {
        foreach (var certificatetypeel in (certificatetypesels[0] as XmlElement).ChildNodes)
        {
          var certificatetype = new CertificateType();
          context.CertificateTypes.Add(certificatetype);
          certificatetype.NameDE = (certificatetypeel as XmlElement).GetSubText("NameDE");
          certificatetype.NameEN = (certificatetypeel as XmlElement).GetSubText("NameEN");
          certificatetype.NameFR = (certificatetypeel as XmlElement).GetSubText("NameFR");
          certificatetype.NameES = (certificatetypeel as XmlElement).GetSubText("NameES");
          certificatetype.NameIT = (certificatetypeel as XmlElement).GetSubText("NameIT");
        }
      }
      var contractstatussels = element.GetElementsByTagName("ContractStatuses");
      if (contractstatussels.Count > 0)
      {
        foreach (var contractstatusel in (contractstatussels[0] as XmlElement).ChildNodes)
        {
          var contractstatus = new ContractStatus();
          context.ContractStatuses.Add(contractstatus);
          contractstatus.NameDE = (contractstatusel as XmlElement).GetSubText("NameDE");
          contractstatus.NameEN = (contractstatusel as XmlElement).GetSubText("NameEN");
          contractstatus.NameFR = (contractstatusel as XmlElement).GetSubText("NameFR");
          contractstatus.NameES = (contractstatusel as XmlElement).GetSubText("NameES");
          contractstatus.NameIT = (contractstatusel as XmlElement).GetSubText("NameIT");
        }
      }
      var todostatussels = element.GetElementsByTagName("TodoStatuses");
      if (todostatussels.Count > 0)
      {
        foreach (var todostatusel in (todostatussels[0] as XmlElement).ChildNodes)
        {
          var todostatus = new TodoStatus();
          context.TodoStatuses.Add(todostatus);
          todostatus.NameDE = (todostatusel as XmlElement).GetSubText("NameDE");
          todostatus.NameEN = (todostatusel as XmlElement).GetSubText("NameEN");
          todostatus.NameFR = (todostatusel as XmlElement).GetSubText("NameFR");
          todostatus.NameES = (todostatusel as XmlElement).GetSubText("NameES");
          todostatus.NameIT = (todostatusel as XmlElement).GetSubText("NameIT");
        }
      }
      var prioritiessels = element.GetElementsByTagName("Priorities");
      if (prioritiessels.Count > 0)
      {
        foreach (var priorityel in (prioritiessels[0] as XmlElement).ChildNodes)
        {
          var priority = new TodoPriority();
          context.TodoPriorities.Add(priority);
          priority.NameDE = (priorityel as XmlElement).GetSubText("NameDE");
          priority.NameEN = (priorityel as XmlElement).GetSubText("NameEN");
          priority.NameFR = (priorityel as XmlElement).GetSubText("NameFR");
          priority.NameES = (priorityel as XmlElement).GetSubText("NameES");
          priority.NameIT = (priorityel as XmlElement).GetSubText("NameIT");
        }
      }
      var timecategoriessels = element.GetElementsByTagName("TimeCategories");
      if (timecategoriessels.Count > 0)
      {
        foreach (var timecategoryel in (timecategoriessels[0] as XmlElement).ChildNodes)
        {
          var timecategory = new TimeCategory();
          context.TimeCategories.Add(timecategory);
          timecategory.NameDE = (timecategoryel as XmlElement).GetSubText("NameDE");
          timecategory.NameEN = (timecategoryel as XmlElement).GetSubText("NameEN");
          timecategory.NameFR = (timecategoryel as XmlElement).GetSubText("NameFR");
          timecategory.NameES = (timecategoryel as XmlElement).GetSubText("NameES");
          timecategory.NameIT = (timecategoryel as XmlElement).GetSubText("NameIT");
          // WorkDay is read once into a local so the nullable is evaluated a single time. A
          // missing value leaves the WorkDay the new TimeCategory starts with.
          bool? val = (timecategoryel as XmlElement).GetSubBoolean("WorkDay");
          if (val != null) timecategory.WorkDay = val.Value;
          // Symbol is assigned without a presence check, so whatever GetSubText returns for a
          // missing Symbol element is stored as it is.
          timecategory.Symbol = (timecategoryel as XmlElement).GetSubText("Symbol");
        }
      }
      var qcphasesels = element.GetElementsByTagName("QCPhases");
      if (qcphasesels.Count > 0)
      {
        foreach (var qcphaseel in (qcphasesels[0] as XmlElement).ChildNodes)
        {
          var qcphase = new QCPhase();
          context.QCPhases.Add(qcphase);
          qcphase.NameDE = (qcphaseel as XmlElement).GetSubText("NameDE");
          qcphase.NameEN = (qcphaseel as XmlElement).GetSubText("NameEN");
          qcphase.NameFR = (qcphaseel as XmlElement).GetSubText("NameFR");
          qcphase.NameES = (qcphaseel as XmlElement).GetSubText("NameES");
          qcphase.NameIT = (qcphaseel as XmlElement).GetSubText("NameIT");
          // GUID is copied straight from GetSubGuid with no presence check, unlike Order just
          // below.
          qcphase.GUID = (qcphaseel as XmlElement).GetSubGuid("GUID");
          // Order is set only when GetSubInt yields a value, and the explicit cast unwraps the
          // nullable int. An Order child of 3 gives qcphase.Order = 3, while a missing Order
          // leaves the default.
          if ((qcphaseel as XmlElement).GetSubInt("Order") != null) qcphase.Order = (int)(qcphaseel as XmlElement).GetSubInt("Order");
        }
      }
      var qctradessels = element.GetElementsByTagName("QCTrades");
      if (qctradessels.Count > 0)
      {
        foreach (var qctradeel in (qctradessels[0] as XmlElement).ChildNodes)
        {
          var qctrade = new QCTrade();
          context.QCTrades.Add(qctrade);
          qctrade.NameDE = (qctradeel as XmlElement).GetSubText("NameDE");
          qctrade.NameEN = (qctradeel as XmlElement).GetSubText("NameEN");
          qctrade.NameFR = (qctradeel as XmlElement).GetSubText("NameFR");
          qctrade.NameES = (qctradeel as XmlElement).GetSubText("NameES");
          qctrade.NameIT = (qctradeel as XmlElement).GetSubText("NameIT");
          // QC trades mirror QC phases: GUID is always assigned, and Order only when present.
          qctrade.GUID = (qctradeel as XmlElement).GetSubGuid("GUID");
          if ((qctradeel as XmlElement).GetSubInt("Order") != null) qctrade.Order = (int)(qctradeel as XmlElement).GetSubInt("Order");
        }
      }
      // From here on every matching section is processed, not just the first, so several
      // ProjectLetters blocks all contribute letter templates.
      var projectlettersels = element.GetElementsByTagName("ProjectLetters");
      foreach (var projectlettertemplatesel in projectlettersels)
      {
        // ProjectLetter is looked up recursively inside the block, so letters may be wrapped at
        // any depth below it.
        var projectletterels = (projectlettertemplatesel as XmlElement).GetElementsByTagName("ProjectLetter");
        foreach (var projectletterel in projectletterels)
        {
          var projectlettertemplate = new LetterTemplate();
          context.LetterTemplates.Add(projectlettertemplate);
          // Each field comes from the first descendant with that tag. A missing Headline,
          // LetterStart or LetterEnd leaves the property unset rather than failing.
          var headline = (projectletterel as XmlElement).GetElementsByTagName("Headline");
          if (headline.Count > 0)
          {
            // The headline text serves as both Subject and Name, so the two start out equal for
            // every imported letter.
            projectlettertemplate.Subject = headline[0].InnerText;
            projectlettertemplate.Name = headline[0].InnerText;
          }
          var letterstart = (projectletterel as XmlElement).GetElementsByTagName("LetterStart");
          if (letterstart.Count > 0)
          {
            // InnerText concatenates all text under the element, including the text of any nested
            // children.
            projectlettertemplate.LetterStart = letterstart[0].InnerText;
          }
          var letterend = (projectletterel as XmlElement).GetElementsByTagName("LetterEnd");
          if (letterend.Count > 0)
          {
            projectlettertemplate.LetterEnd = letterend[0].InnerText;
          }
        }
      }

      // Meeting types yield a parent MeetingTemplate plus one MeetingTopicTemplate per topic. The
      // parent is created and added first so its topics can refer to it.
      var meetingtemplatesels = element.GetElementsByTagName("MeetingTypes");
      foreach (var meetingtemplatesel in meetingtemplatesels)
      {
        var meetingtypeels = (meetingtemplatesel as XmlElement).GetElementsByTagName("MeetingType");
        foreach (var meetingtypeel in meetingtypeels)
        {
          var meetingttemplate = new MeetingTemplate();
          context.MeetingTemplates.Add(meetingttemplate);

          // The name comes from the first Name descendant of the meeting type; without one, the
          // template name stays unset.
          var name = (meetingtypeel as XmlElement).GetElementsByTagName("Name");
          if (name.Count > 0)
          {
            meetingttemplate.Name = name[0].InnerText;
          }
          // All Topic descendants of this meeting type are collected in document order, and that
          // order fixes their Order numbers.
          var topics = (meetingtypeel as XmlElement).GetElementsByTagName("Topic");
          for (int i = 0; i < topics.Count; i++)
          {
            var topic = topics[i];

            var meetingtopictemplate = new MeetingTopicTemplate();
            context.MeetingTopicTemplates.Add(meetingtopictemplate);
            // Linking through the MeetingTemplate reference ties each topic to the template
            // created in this pass of the outer loop.
            meetingtopictemplate.MeetingTemplate = meetingttemplate;
            meetingtopictemplate.Name = topic.InnerText;
            // Order is one-based from the position in the list, so three Topic elements get Orders
            // 1, 2 and 3. A meeting type with no topics adds none.
            meetingtopictemplate.Order = i + 1;
          }
        }
      }

      // Every DrawingOptions block is processed. Each child is dispatched by its element name into
      // one of four template collections, all of which carry only Name and Symbol.
      var drawingoptions = element.GetElementsByTagName("DrawingOptions");
      foreach (var drawingoptionel in drawingoptions)
      {
        foreach (var drawingoptiontypeel in (drawingoptionel as XmlElement).ChildNodes)
        {
          // Element names outside the four cases match no branch and are skipped without an error,
          // so unknown option kinds add nothing.
          switch ((drawingoptiontypeel as XmlElement).Name)
          {
            case "DesignPhase":
              var designphasetemplate = new DesignPhaseTemplate();
              context.DesignPhaseTemplates.Add(designphasetemplate);
              designphasetemplate.Name = (drawingoptiontypeel as XmlElement).GetSubText("Name");
              designphasetemplate.Symbol = (drawingoptiontypeel as XmlElement).GetSubText("Symbol");
              break;
            case "DesignState":
              var designstatetemplate = new DesignStateTemplate();
              context.DesignStateTemplates.Add(designstatetemplate);
              designstatetemplate.Name = (drawingoptiontypeel as XmlElement).GetSubText("Name");
              designstatetemplate.Symbol = (drawingoptiontypeel as XmlElement).GetSubText("Symbol");
              break;
            case "DrawingKind":
              var drawingkindtemplate = new DrawingKindTemplate();
              context.DrawingKindTemplates.Add(drawingkindtemplate);
              drawingkindtemplate.Name = (drawingoptiontypeel as XmlElement).GetSubText("Name");
              drawingkindtemplate.Symbol = (drawingoptiontypeel as XmlElement).GetSubText("Symbol");
              break;
            case "DrawingType":
              var drawingtypetemplate = new DrawingTypeTemplate();
              context.DrawingTypeTemplates.Add(drawingtypetemplate);
              drawingtypetemplate.Name = (drawingoptiontypeel as XmlElement).GetSubText("Name");
              drawingtypetemplate.Symbol = (drawingoptiontypeel as XmlElement).GetSubText("Symbol");
              break;
          }
        }
      }
    }
  }
}
