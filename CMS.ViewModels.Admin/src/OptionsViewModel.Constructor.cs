/*
 * Builds the admin options view model: it creates an admin controller for the current session user
 * and hands it to the base class. It then reads the edit permission and three stored images
 * through the manager, and finally creates the commands that the options screens bind to. Each
 * command pairs an execute method with a can-execute check. The can-execute lambdas re-read their
 * property on each call, so the enabled state follows the view model's state at that moment rather
 * than a value fixed here. Most groups get the same six commands: add, delete, edit, move up, move
 * down and sort. A few groups get fewer, and some sort commands take a string parameter.
 */
using System;
using CMS.ViewModels.General;
using CMS.Controllers;
using CMS.Controllers.Admin;
using CMS.WPF.Drawing;
using CMS.Model;
using CMS.ViewModels.Emails;
using CMS.Infrastructure;
using System.Windows;
using ES.Tools.Core.MVVM;

namespace CMS.ViewModels.Admin
{
    public partial class OptionsViewModel : ModuleViewModelBase<AdminController>
    {

        #region Public Properties

        /// <summary>
        /// Starts as true, so a newly built view model reports the start message as visible before
        /// anything else runs. Because this is an auto-property, assigning it later raises no
        /// change event of its own.
        /// </summary>
        public bool StartMessageVisible { get; set; } = true;

        #endregion

        #region Private Fields

        /// <summary>
        /// Holds a page name as a string. It starts as "StartMessage", so it has a non-null value
        /// from construction on, and the constructor itself never changes it.
        /// </summary>
        private String lastPage = "StartMessage";

        #endregion

        #region Constructors

        /// <summary>
        /// Controller Constructor.
        /// </summary>
        public OptionsViewModel() : base(new AdminController(UserSession.Instance.UserName))
        {
            // The base constructor has already run with a controller built from
            // UserSession.Instance.UserName, so the controller reflects whichever user is logged
            // in when the view model is created. CanEdit is read once here, and nothing in this
            // constructor refreshes it later.
            CanEdit = manager.CanEdit();
            // The three images are each fetched from the manager and converted by
            // Images.LoadImage, one call per image, in the order footer, header, address. These
            // calls sit outside any try block, so an exception in any of them leaves the
            // constructor before a single command exists.
            LetterFooter = Images.LoadImage(manager.GetLetterFooter());
            LetterHeader = Images.LoadImage(manager.GetLetterHeader());
            // The address image comes last. Like the two letter images, it is loaded eagerly at
            // construction rather than when its page is first shown.
            AddressImage = Images.LoadImage(manager.GetAddressImage());

            // Forwards the string argument supplied by the binding unchanged to
            // SelectTreeViewItemCommandExecute. Its can-execute check returns true for every
            // argument, so the command itself never disables tree selection.
            SelectTreeViewItemCommand = new ActionCommand<string>(
                x => SelectTreeViewItemCommandExecute(x),
                x => true);

            // Each parameterless ActionCommand takes two lambdas. One calls the Execute method and
            // the other reads the matching CanExecute property. Since the property is read inside
            // the lambda, each evaluation sees the current value rather than a value captured at
            // this point.
            SaveURLCommand = new ActionCommand(() => SaveURLCommandExecute(), () => SaveURLCommandCanExecute);
            // The logo has four commands: add, edit, delete and set as standard. Each has its own
            // can-execute property, so enabling one does not enable the others.
            AddLogoCommand = new ActionCommand(() => AddLogoCommandExecute(), () => AddLogoCommandCanExecute);
            EditLogoCommand = new ActionCommand(() => EditLogoCommandExecute(), () => EditLogoCommandCanExecute);
            DeleteLogoCommand = new ActionCommand(() => DeleteLogoCommandExecute(), () => DeleteLogoCommandCanExecute);
            SetLogoAsStandardCommand = new ActionCommand(() => SetLogoAsStandardCommandExecute(), () => SetLogoAsStandardCommandCanExecute);

            // The header, footer and address image each get a change command and a remove command,
            // six in all, one pair for each of the three images loaded above.
            ChangeLetterHeaderCommand = new ActionCommand(() => ChangeLetterHeaderCommandExecute(), () => ChangeLetterHeaderCommandCanExecute);
            RemoveLetterHeaderCommand = new ActionCommand(() => RemoveLetterHeaderCommandExecute(), () => RemoveLetterHeaderCommandCanExecute);
            ChangeLetterFooterCommand = new ActionCommand(() => ChangeLetterFooterCommandExecute(), () => ChangeLetterFooterCommandCanExecute);
            RemoveLetterFooterCommand = new ActionCommand(() => RemoveLetterFooterCommandExecute(), () => RemoveLetterFooterCommandCanExecute);
            // The address image pair follows the same pattern as the header and footer pairs, with
            // its own change and remove conditions.
            ChangeAddressImageCommand = new ActionCommand(() => ChangeAddressImageCommandExecute(), () => ChangeAddressImageCommandCanExecute);
            RemoveAddressImageCommand = new ActionCommand(() => RemoveAddressImageCommandExecute(), () => RemoveAddressImageCommandCanExecute);

            // Email lists get add, remove and edit only, with no move or sort commands. Their
            // delete command is named Remove rather than Delete, unlike most other groups.
            AddEmailListCommand = new ActionCommand(() => AddEmailListCommandExecute(), () => AddEmailListCommandCanExecute);
            RemoveEmailListCommand = new ActionCommand(() => RemoveEmailListCommandExecute(), () => RemoveEmailListCommandCanExecute);
            EditEmailListCommand = new ActionCommand(() => EditEmailListCommandExecute(), () => EditEmailListCommandCanExecute);
            // Email addresses get four commands: add, delete and edit, plus a fourth that adds an
            // address from an employee through its own execute method and can-execute property.
            AddEmailAddressCommand = new ActionCommand(() => AddEmailAddressCommandExecute(), () => AddEmailAddressCommandCanExecute);
            DeleteEmailAddressCommand = new ActionCommand(() => DeleteEmailAddressCommandExecute(), () => DeleteEmailAddressCommandCanExecute);
            EditEmailAddressCommand = new ActionCommand(() => EditEmailAddressCommandExecute(), () => EditEmailAddressCommandCanExecute);
            AddEmailAddressFromEmployeeCommand = new ActionCommand(() => AddEmailAddressFromEmployeeCommandExecute(), () => AddEmailAddressFromEmployeeCommandCanExecute);

            // Company categories are the first group with the full set of add, delete, edit, move
            // up, move down and sort. The groups below reuse the same naming. Adding another list
            // type of this kind therefore needs six Execute methods and six CanExecute properties
            // with exactly these names, or this constructor will not compile.
            AddCompanyCategoryCommand = new ActionCommand(() => AddCompanyCategoryCommandExecute(), () => AddCompanyCategoryCommandCanExecute);
            DeleteCompanyCategoryCommand = new ActionCommand(() => DeleteCompanyCategoryCommandExecute(), () => DeleteCompanyCategoryCommandCanExecute);
            EditCompanyCategoryCommand = new ActionCommand(() => EditCompanyCategoryCommandExecute(), () => EditCompanyCategoryCommandCanExecute);
            // Move up and move down are separate commands with separate can-execute properties, so
            // each direction can be enabled or disabled on its own.
            MoveCompanyCategoryUpCommand = new ActionCommand(() => MoveCompanyCategoryUpCommandExecute(), () => MoveCompanyCategoryUpCommandCanExecute);
            MoveCompanyCategoryDownCommand = new ActionCommand(() => MoveCompanyCategoryDownCommandExecute(), () => MoveCompanyCategoryDownCommandCanExecute);
            // This sort command is parameterless. Compare it with the design, drawing, QC trade
            // and time category groups further down, whose sort commands take a string.
            SortCompanyCategoriesCommand = new ActionCommand(() => SortCompanyCategoriesCommandExecute(), () => SortCompanyCategoriesCommandCanExecute);

            // Languages use the full six-command pattern, with a parameterless sort.
            AddLanguageCommand = new ActionCommand(() => AddLanguageCommandExecute(), () => AddLanguageCommandCanExecute);
            DeleteLanguageCommand = new ActionCommand(() => DeleteLanguageCommandExecute(), () => DeleteLanguageCommandCanExecute);
            EditLanguageCommand = new ActionCommand(() => EditLanguageCommandExecute(), () => EditLanguageCommandCanExecute);
            MoveLanguageUpCommand = new ActionCommand(() => MoveLanguageUpCommandExecute(), () => MoveLanguageUpCommandCanExecute);
            MoveLanguageDownCommand = new ActionCommand(() => MoveLanguageDownCommandExecute(), () => MoveLanguageDownCommandCanExecute);
            // Like the company category sort, this one takes no argument from the binding.
            SortLanguagesCommand = new ActionCommand(() => SortLanguagesCommandExecute(), () => SortLanguagesCommandCanExecute);

            // Project statuses use the full six-command pattern, with a parameterless sort.
            AddProjectStatusCommand = new ActionCommand(() => AddProjectStatusCommandExecute(), () => AddProjectStatusCommandCanExecute);
            DeleteProjectStatusCommand = new ActionCommand(() => DeleteProjectStatusCommandExecute(), () => DeleteProjectStatusCommandCanExecute);
            EditProjectStatusCommand = new ActionCommand(() => EditProjectStatusCommandExecute(), () => EditProjectStatusCommandCanExecute);
            MoveProjectStatusUpCommand = new ActionCommand(() => MoveProjectStatusUpCommandExecute(), () => MoveProjectStatusUpCommandCanExecute);
            MoveProjectStatusDownCommand = new ActionCommand(() => MoveProjectStatusDownCommandExecute(), () => MoveProjectStatusDownCommandCanExecute);
            SortProjectStatusesCommand = new ActionCommand(() => SortProjectStatusesCommandExecute(), () => SortProjectStatusesCommandCanExecute);

            // Opportunity statuses use the full six-command pattern, with a parameterless sort.
            AddOpportunityStatusCommand = new ActionCommand(() => AddOpportunityStatusCommandExecute(), () => AddOpportunityStatusCommandCanExecute);
            DeleteOpportunityStatusCommand = new ActionCommand(() => DeleteOpportunityStatusCommandExecute(), () => DeleteOpportunityStatusCommandCanExecute);
            EditOpportunityStatusCommand = new ActionCommand(() => EditOpportunityStatusCommandExecute(), () => EditOpportunityStatusCommandCanExecute);
            MoveOpportunityStatusUpCommand = new ActionCommand(() => MoveOpportunityStatusUpCommandExecute(), () => MoveOpportunityStatusUpCommandCanExecute);
            MoveOpportunityStatusDownCommand = new ActionCommand(() => MoveOpportunityStatusDownCommandExecute(), () => MoveOpportunityStatusDownCommandCanExecute);
            SortOpportunityStatusesCommand = new ActionCommand(() => SortOpportunityStatusesCommandExecute(), () => SortOpportunityStatusesCommandCanExecute);

            // Tender types use the full six-command pattern, with a parameterless sort.
            AddTenderTypeCommand = new ActionCommand(() => AddTenderTypeCommandExecute(), () => AddTenderTypeCommandCanExecute);
            DeleteTenderTypeCommand = new ActionCommand(() => DeleteTenderTypeCommandExecute(), () => DeleteTenderTypeCommandCanExecute);
            EditTenderTypeCommand = new ActionCommand(() => EditTenderTypeCommandExecute(), () => EditTenderTypeCommandCanExecute);
            MoveTenderTypeUpCommand = new ActionCommand(() => MoveTenderTypeUpCommandExecute(), () => MoveTenderTypeUpCommandCanExecute);
            MoveTenderTypeDownCommand = new ActionCommand(() => MoveTenderTypeDownCommandExecute(), () => MoveTenderTypeDownCommandCanExecute);
            SortTenderTypesCommand = new ActionCommand(() => SortTenderTypesCommandExecute(), () => SortTenderTypesCommandCanExecute);

            // Countries use the full six-command pattern, with a parameterless sort.
            AddCountryCommand = new ActionCommand(() => AddCountryCommandExecute(), () => AddCountryCommandCanExecute);
            DeleteCountryCommand = new ActionCommand(() => DeleteCountryCommandExecute(), () => DeleteCountryCommandCanExecute);
            EditCountryCommand = new ActionCommand(() => EditCountryCommandExecute(), () => EditCountryCommandCanExecute);
            MoveCountryUpCommand = new ActionCommand(() => MoveCountryUpCommandExecute(), () => MoveCountryUpCommandCanExecute);
            MoveCountryDownCommand = new ActionCommand(() => MoveCountryDownCommandExecute(), () => MoveCountryDownCommandCanExecute);
            SortCountriesCommand = new ActionCommand(() => SortCountriesCommandExecute(), () => SortCountriesCommandCanExecute);

            // Regions use the full six-command pattern, with a parameterless sort.
            AddRegionCommand = new ActionCommand(() => AddRegionCommandExecute(), () => AddRegionCommandCanExecute);
            DeleteRegionCommand = new ActionCommand(() => DeleteRegionCommandExecute(), () => DeleteRegionCommandCanExecute);
            EditRegionCommand = new ActionCommand(() => EditRegionCommandExecute(), () => EditRegionCommandCanExecute);
            MoveRegionUpCommand = new ActionCommand(() => MoveRegionUpCommandExecute(), () => MoveRegionUpCommandCanExecute);
            MoveRegionDownCommand = new ActionCommand(() => MoveRegionDownCommandExecute(), () => MoveRegionDownCommandCanExecute);
            SortRegionsCommand = new ActionCommand(() => SortRegionsCommandExecute(), () => SortRegionsCommandCanExecute);

            // Certificate types use the full six-command pattern, with a parameterless sort.
            AddCertificateTypeCommand = new ActionCommand(() => AddCertificateTypeCommandExecute(), () => AddCertificateTypeCommandCanExecute);
            DeleteCertificateTypeCommand = new ActionCommand(() => DeleteCertificateTypeCommandExecute(), () => DeleteCertificateTypeCommandCanExecute);
            EditCertificateTypeCommand = new ActionCommand(() => EditCertificateTypeCommandExecute(), () => EditCertificateTypeCommandCanExecute);
            MoveCertificateTypeUpCommand = new ActionCommand(() => MoveCertificateTypeUpCommandExecute(), () => MoveCertificateTypeUpCommandCanExecute);
            MoveCertificateTypeDownCommand = new ActionCommand(() => MoveCertificateTypeDownCommandExecute(), () => MoveCertificateTypeDownCommandCanExecute);
            SortCertificateTypesCommand = new ActionCommand(() => SortCertificateTypesCommandExecute(), () => SortCertificateTypesCommandCanExecute);

            // Deficiency types use the full six-command pattern, with a parameterless sort.
            AddDeficiencyTypeCommand = new ActionCommand(() => AddDeficiencyTypeCommandExecute(), () => AddDeficiencyTypeCommandCanExecute);
            DeleteDeficiencyTypeCommand = new ActionCommand(() => DeleteDeficiencyTypeCommandExecute(), () => DeleteDeficiencyTypeCommandCanExecute);
            EditDeficiencyTypeCommand = new ActionCommand(() => EditDeficiencyTypeCommandExecute(), () => EditDeficiencyTypeCommandCanExecute);
            MoveDeficiencyTypeUpCommand = new ActionCommand(() => MoveDeficiencyTypeUpCommandExecute(), () => MoveDeficiencyTypeUpCommandCanExecute);
            MoveDeficiencyTypeDownCommand = new ActionCommand(() => MoveDeficiencyTypeDownCommandExecute(), () => MoveDeficiencyTypeDownCommandCanExecute);
            SortDeficiencyTypesCommand = new ActionCommand(() => SortDeficiencyTypesCommandExecute(), () => SortDeficiencyTypesCommandCanExecute);

            // Deficiency statuses use the full six-command pattern, with a parameterless sort.
            AddDeficiencyStatusCommand = new ActionCommand(() => AddDeficiencyStatusCommandExecute(), () => AddDeficiencyStatusCommandCanExecute);
            DeleteDeficiencyStatusCommand = new ActionCommand(() => DeleteDeficiencyStatusCommandExecute(), () => DeleteDeficiencyStatusCommandCanExecute);
            EditDeficiencyStatusCommand = new ActionCommand(() => EditDeficiencyStatusCommandExecute(), () => EditDeficiencyStatusCommandCanExecute);
            MoveDeficiencyStatusUpCommand = new ActionCommand(() => MoveDeficiencyStatusUpCommandExecute(), () => MoveDeficiencyStatusUpCommandCanExecute);
            MoveDeficiencyStatusDownCommand = new ActionCommand(() => MoveDeficiencyStatusDownCommandExecute(), () => MoveDeficiencyStatusDownCommandCanExecute);
            SortDeficiencyStatusesCommand = new ActionCommand(() => SortDeficiencyStatusesCommandExecute(), () => SortDeficiencyStatusesCommandCanExecute);

            // Contract types use the full six-command pattern, with a parameterless sort.
            AddContractTypeCommand = new ActionCommand(() => AddContractTypeCommandExecute(), () => AddContractTypeCommandCanExecute);
            DeleteContractTypeCommand = new ActionCommand(() => DeleteContractTypeCommandExecute(), () => DeleteContractTypeCommandCanExecute);
            EditContractTypeCommand = new ActionCommand(() => EditContractTypeCommandExecute(), () => EditContractTypeCommandCanExecute);
            MoveContractTypeUpCommand = new ActionCommand(() => MoveContractTypeUpCommandExecute(), () => MoveContractTypeUpCommandCanExecute);
            MoveContractTypeDownCommand = new ActionCommand(() => MoveContractTypeDownCommandExecute(), () => MoveContractTypeDownCommandCanExecute);
            SortContractTypesCommand = new ActionCommand(() => SortContractTypesCommandExecute(), () => SortContractTypesCommandCanExecute);

            // Building types use the full six-command pattern, with a parameterless sort.
            AddBuildingTypeCommand = new ActionCommand(() => AddBuildingTypeCommandExecute(), () => AddBuildingTypeCommandCanExecute);
            DeleteBuildingTypeCommand = new ActionCommand(() => DeleteBuildingTypeCommandExecute(), () => DeleteBuildingTypeCommandCanExecute);
            EditBuildingTypeCommand = new ActionCommand(() => EditBuildingTypeCommandExecute(), () => EditBuildingTypeCommandCanExecute);
            MoveBuildingTypeUpCommand = new ActionCommand(() => MoveBuildingTypeUpCommandExecute(), () => MoveBuildingTypeUpCommandCanExecute);
            MoveBuildingTypeDownCommand = new ActionCommand(() => MoveBuildingTypeDownCommandExecute(), () => MoveBuildingTypeDownCommandCanExecute);
            SortBuildingTypesCommand = new ActionCommand(() => SortBuildingTypesCommandExecute(), () => SortBuildingTypesCommandCanExecute);

            AddTodoStatusCommand = new ActionCommand(() => AddTodoStatusCommandExecute(), () => AddTodoStatusCommandCanExecute);
            DeleteTodoStatusCommand = new ActionCommand(() => DeleteTodoStatusCommandExecute(), () => DeleteTodoStatusCommandCanExecute);
            EditTodoStatusCommand = new ActionCommand(() => EditTodoStatusCommandExecute(), () => EditTodoStatusCommandCanExecute);
            MoveTodoStatusUpCommand = new ActionCommand(() => MoveTodoStatusUpCommandExecute(), () => MoveTodoStatusUpCommandCanExecute);
            MoveTodoStatusDownCommand = new ActionCommand(() => MoveTodoStatusDownCommandExecute(), () => MoveTodoStatusDownCommandCanExecute);
            SortTodoStatusesCommand = new ActionCommand(() => SortTodoStatusesCommandExecute(), () => SortTodoStatusesCommandCanExecute);

            AddTodoPriorityCommand = new ActionCommand(() => AddTodoPriorityCommandExecute(), () => AddTodoPriorityCommandCanExecute);
            DeleteTodoPriorityCommand = new ActionCommand(() => DeleteTodoPriorityCommandExecute(), () => DeleteTodoPriorityCommandCanExecute);
            EditTodoPriorityCommand = new ActionCommand(() => EditTodoPriorityCommandExecute(), () => EditTodoPriorityCommandCanExecute);
            MoveTodoPriorityUpCommand = new ActionCommand(() => MoveTodoPriorityUpCommandExecute(), () => MoveTodoPriorityUpCommandCanExecute);
            MoveTodoPriorityDownCommand = new ActionCommand(() => MoveTodoPriorityDownCommandExecute(), () => MoveTodoPriorityDownCommandCanExecute);
            SortTodoPrioritiesCommand = new ActionCommand(() => SortTodoPrioritiesCommandExecute(), () => SortTodoPrioritiesCommandCanExecute);

            // Application letters get only add, delete and edit. With no move or sort commands,
            // this view model offers no command to reorder them.
            AddApplicationLetterCommand = new ActionCommand(() => AddApplicationLetterCommandExecute(), () => AddApplicationLetterCommandCanExecute);
            DeleteApplicationLetterCommand = new ActionCommand(() => DeleteApplicationLetterCommandExecute(), () => DeleteApplicationLetterCommandCanExecute);
            EditApplicationLetterCommand = new ActionCommand(() => EditApplicationLetterCommandExecute(), () => EditApplicationLetterCommandCanExecute);

            // Machines, like application letters, get only add, delete and edit.
            AddMachineCommand = new ActionCommand(() => AddMachineCommandExecute(), () => AddMachineCommandCanExecute);
            DeleteMachineCommand = new ActionCommand(() => DeleteMachineCommandExecute(), () => DeleteMachineCommandCanExecute);
            EditMachineCommand = new ActionCommand(() => EditMachineCommandExecute(), () => EditMachineCommandCanExecute);

            // Contract statuses return to the full six-command pattern, with a parameterless sort.
            AddContractStatusCommand = new ActionCommand(() => AddContractStatusCommandExecute(), () => AddContractStatusCommandCanExecute);
            DeleteContractStatusCommand = new ActionCommand(() => DeleteContractStatusCommandExecute(), () => DeleteContractStatusCommandCanExecute);
            EditContractStatusCommand = new ActionCommand(() => EditContractStatusCommandExecute(), () => EditContractStatusCommandCanExecute);
            MoveContractStatusUpCommand = new ActionCommand(() => MoveContractStatusUpCommandExecute(), () => MoveContractStatusUpCommandCanExecute);
            MoveContractStatusDownCommand = new ActionCommand(() => MoveContractStatusDownCommandExecute(), () => MoveContractStatusDownCommandCanExecute);
            SortContractStatusesCommand = new ActionCommand(() => SortContractStatusesCommandExecute(), () => SortContractStatusesCommandCanExecute);

            // Meeting templates get only add, delete and edit.
            AddMeetingTemplateCommand = new ActionCommand(() => AddMeetingTemplateCommandExecute(), () => AddMeetingTemplateCommandCanExecute);
            DeleteMeetingTemplateCommand = new ActionCommand(() => DeleteMeetingTemplateCommandExecute(), () => DeleteMeetingTemplateCommandCanExecute);
            EditMeetingTemplateCommand = new ActionCommand(() => EditMeetingTemplateCommandExecute(), () => EditMeetingTemplateCommandCanExecute);

            // Meeting topic templates get five commands: add, delete, edit, move up and move down.
            // They have no sort command, so their order changes only one step at a time.
            AddMeetingTopicTemplateCommand = new ActionCommand(() => AddMeetingTopicTemplateCommandExecute(), () => AddMeetingTopicTemplateCommandCanExecute);
            DeleteMeetingTopicTemplateCommand = new ActionCommand(() => DeleteMeetingTopicTemplateCommandExecute(), () => DeleteMeetingTopicTemplateCommandCanExecute);
            EditMeetingTopicTemplateCommand = new ActionCommand(() => EditMeetingTopicTemplateCommandExecute(), () => EditMeetingTopicTemplateCommandCanExecute);
            MoveMeetingTopicTemplateUpCommand = new ActionCommand(() => MoveMeetingTopicTemplateUpCommandExecute(), () => MoveMeetingTopicTemplateUpCommandCanExecute);
            MoveMeetingTopicTemplateDownCommand = new ActionCommand(() => MoveMeetingTopicTemplateDownCommandExecute(), () => MoveMeetingTopicTemplateDownCommandCanExecute);

            // Design phases have the usual add, delete, edit and move commands. Only their sort
            // command differs from the earlier groups.
            AddDesignPhaseCommand = new ActionCommand(() => AddDesignPhaseCommandExecute(), () => AddDesignPhaseCommandCanExecute);
            DeleteDesignPhaseCommand = new ActionCommand(() => DeleteDesignPhaseCommandExecute(), () => DeleteDesignPhaseCommandCanExecute);
            EditDesignPhaseCommand = new ActionCommand(() => EditDesignPhaseCommandExecute(), () => EditDesignPhaseCommandCanExecute);
            MoveDesignPhaseUpCommand = new ActionCommand(() => MoveDesignPhaseUpCommandExecute(), () => MoveDesignPhaseUpCommandCanExecute);
            MoveDesignPhaseDownCommand = new ActionCommand(() => MoveDesignPhaseDownCommandExecute(), () => MoveDesignPhaseDownCommandCanExecute);
            // The generic ActionCommand<string> passes the binding's argument to both delegates.
            // Here the can-execute side is therefore a method call that takes the argument, not a
            // property, so the enabled state can depend on which value the view supplies.
            SortDesignPhasesCommand = new ActionCommand<string>(x => SortDesignPhasesCommandExecute(x), (x) => SortDesignPhasesCommandCanExecute(x));

            // Design states follow the same pattern as design phases: parameterless add, delete,
            // edit and move commands, plus a sort command that takes a string.
            AddDesignStateCommand = new ActionCommand(() => AddDesignStateCommandExecute(), () => AddDesignStateCommandCanExecute);
            DeleteDesignStateCommand = new ActionCommand(() => DeleteDesignStateCommandExecute(), () => DeleteDesignStateCommandCanExecute);
            EditDesignStateCommand = new ActionCommand(() => EditDesignStateCommandExecute(), () => EditDesignStateCommandCanExecute);
            MoveDesignStateUpCommand = new ActionCommand(() => MoveDesignStateUpCommandExecute(), () => MoveDesignStateUpCommandCanExecute);
            MoveDesignStateDownCommand = new ActionCommand(() => MoveDesignStateDownCommandExecute(), () => MoveDesignStateDownCommandCanExecute);
            // The string parameter reaches both SortDesignStatesCommandExecute and
            // SortDesignStatesCommandCanExecute unchanged.
            SortDesignStatesCommand = new ActionCommand<string>(x => SortDesignStatesCommandExecute(x), (x) => SortDesignStatesCommandCanExecute(x));

            // Drawing kinds use the same layout as the design groups, with a sort command that
            // takes a string parameter.
            AddDrawingKindCommand = new ActionCommand(() => AddDrawingKindCommandExecute(), () => AddDrawingKindCommandCanExecute);
            DeleteDrawingKindCommand = new ActionCommand(() => DeleteDrawingKindCommandExecute(), () => DeleteDrawingKindCommandCanExecute);
            EditDrawingKindCommand = new ActionCommand(() => EditDrawingKindCommandExecute(), () => EditDrawingKindCommandCanExecute);
            MoveDrawingKindUpCommand = new ActionCommand(() => MoveDrawingKindUpCommandExecute(), () => MoveDrawingKindUpCommandCanExecute);
            MoveDrawingKindDownCommand = new ActionCommand(() => MoveDrawingKindDownCommandExecute(), () => MoveDrawingKindDownCommandCanExecute);
            // As with the design sorts, the argument goes to both the execute method and the
            // can-execute method.
            SortDrawingKindsCommand = new ActionCommand<string>(x => SortDrawingKindsCommandExecute(x), (x) => SortDrawingKindsCommandCanExecute(x));

            // Drawing types use the same layout as drawing kinds, with a sort command that takes a
            // string parameter.
            AddDrawingTypeCommand = new ActionCommand(() => AddDrawingTypeCommandExecute(), () => AddDrawingTypeCommandCanExecute);
            DeleteDrawingTypeCommand = new ActionCommand(() => DeleteDrawingTypeCommandExecute(), () => DeleteDrawingTypeCommandCanExecute);
            EditDrawingTypeCommand = new ActionCommand(() => EditDrawingTypeCommandExecute(), () => EditDrawingTypeCommandCanExecute);
            MoveDrawingTypeUpCommand = new ActionCommand(() => MoveDrawingTypeUpCommandExecute(), () => MoveDrawingTypeUpCommandCanExecute);
            MoveDrawingTypeDownCommand = new ActionCommand(() => MoveDrawingTypeDownCommandExecute(), () => MoveDrawingTypeDownCommandCanExecute);
            // Drawing types end with a string-parameter sort, the same as drawing kinds.
            SortDrawingTypesCommand = new ActionCommand<string>(x => SortDrawingTypesCommandExecute(x), (x) => SortDrawingTypesCommandCanExecute(x));

            // QC phases use the full six-command pattern. Unlike QC trades below, their sort takes
            // no parameter.
            AddQCPhaseCommand = new ActionCommand(() => AddQCPhaseCommandExecute(), () => AddQCPhaseCommandCanExecute);
            DeleteQCPhaseCommand = new ActionCommand(() => DeleteQCPhaseCommandExecute(), () => DeleteQCPhaseCommandCanExecute);
            EditQCPhaseCommand = new ActionCommand(() => EditQCPhaseCommandExecute(), () => EditQCPhaseCommandCanExecute);
            MoveQCPhaseUpCommand = new ActionCommand(() => MoveQCPhaseUpCommandExecute(), () => MoveQCPhaseUpCommandCanExecute);
            MoveQCPhaseDownCommand = new ActionCommand(() => MoveQCPhaseDownCommandExecute(), () => MoveQCPhaseDownCommandCanExecute);
            // This sort is a plain ActionCommand reading the SortQCPhasesCommandCanExecute
            // property, not a method that takes an argument.
            SortQCPhasesCommand = new ActionCommand(() => SortQCPhasesCommandExecute(), () => SortQCPhasesCommandCanExecute);

            // QC trades use the full six-command pattern, with a string-parameter sort.
            AddQCTradeCommand = new ActionCommand(() => AddQCTradeCommandExecute(), () => AddQCTradeCommandCanExecute);
            DeleteQCTradeCommand = new ActionCommand(() => DeleteQCTradeCommandExecute(), () => DeleteQCTradeCommandCanExecute);
            EditQCTradeCommand = new ActionCommand(() => EditQCTradeCommandExecute(), () => EditQCTradeCommandCanExecute);
            MoveQCTradeUpCommand = new ActionCommand(() => MoveQCTradeUpCommandExecute(), () => MoveQCTradeUpCommandCanExecute);
            MoveQCTradeDownCommand = new ActionCommand(() => MoveQCTradeDownCommandExecute(), () => MoveQCTradeDownCommandCanExecute);
            // The binding's argument is passed to both SortQCTradesCommandExecute and
            // SortQCTradesCommandCanExecute.
            SortQCTradesCommand = new ActionCommand<string>(x => SortQCTradesCommandExecute(x), (x) => SortQCTradesCommandCanExecute(x));

            // QC templates get only add, delete and edit.
            AddQCTemplateCommand = new ActionCommand(() => AddQCTemplateCommandExecute(), () => AddQCTemplateCommandCanExecute);
            DeleteQCTemplateCommand = new ActionCommand(() => DeleteQCTemplateCommandExecute(), () => DeleteQCTemplateCommandCanExecute);
            EditQCTemplateCommand = new ActionCommand(() => EditQCTemplateCommandExecute(), () => EditQCTemplateCommandCanExecute);

            // Time categories use the full six-command pattern, and their sort command takes a
            // string parameter.
            AddTimeCategoryCommand = new ActionCommand(() => AddTimeCategoryCommandExecute(), () => AddTimeCategoryCommandCanExecute);
            DeleteTimeCategoryCommand = new ActionCommand(() => DeleteTimeCategoryCommandExecute(), () => DeleteTimeCategoryCommandCanExecute);
            EditTimeCategoryCommand = new ActionCommand(() => EditTimeCategoryCommandExecute(), () => EditTimeCategoryCommandCanExecute);
            MoveTimeCategoryUpCommand = new ActionCommand(() => MoveTimeCategoryUpCommandExecute(), () => MoveTimeCategoryUpCommandCanExecute);
            MoveTimeCategoryDownCommand = new ActionCommand(() => MoveTimeCategoryDownCommandExecute(), () => MoveTimeCategoryDownCommandCanExecute);
            // This is the last string-parameter sort. Its can-execute is a method receiving the
            // same argument as the execute method.
            SortTimeCategoriesCommand = new ActionCommand<string>(x => SortTimeCategoriesCommandExecute(x), (x) => SortTimeCategoriesCommandCanExecute(x));

            // Concrete types get add, edit and delete, created in that order here. The order in
            // which the commands are created has no effect, because each one is independent.
            AddConcreteTypeCommand = new ActionCommand(() => AddConcreteTypeCommandExecute(), () => AddConcreteTypeCommandCanExecute);
            EditConcreteTypeCommand = new ActionCommand(() => EditConcreteTypeCommandExecute(), () => EditConcreteTypeCommandCanExecute);
            DeleteConcreteTypeCommand = new ActionCommand(() => DeleteConcreteTypeCommandExecute(), () => DeleteConcreteTypeCommandCanExecute);

            // Importing the concrete register is a single command with its own execute method and
            // can-execute property. It is the last command created, and it belongs to no
            // add/edit/delete group.
            ImportConcreteRegisterCommand = new ActionCommand(() => ImportConcreteRegisterCommandExecute(), () => ImportConcreteRegisterCommandCanExecute);

        }

        #endregion

    }

}
