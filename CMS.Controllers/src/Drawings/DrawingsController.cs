using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using CMS.Controllers.Admin;
using CMS.Model;
using ResX = CMS.ResX;

namespace CMS.Controllers.Drawings
{
    /// <summary>
    /// The drawings of a project with their versions, files, changes and history, the sendings of
    /// drawings, and the project's drawing options with the scheme the drawing numbers are made
    /// by. Nothing here saves: the caller does.
    /// </summary>
    public class DrawingsController : ProjectController, IAttachmentManager<Drawing, DrawingAttachment>
    {
        /// <summary>
        /// A part of a drawing number definition: the symbol of one of the drawing's options, or
        /// the running number with as many digits as the part has '#', e.g. "{Designer}-{###}"
        /// gives "AR-007".
        /// </summary>
        private static readonly Regex numberPart = new Regex(@"\{(Designer|DesignPhase|DesignState|DrawingKind|DrawingType|CustomAttribute|WBS|#+)\}");

        #region Public functions
        public DrawingsController(CMS.Controllers.Configuration.ConnectionManager connectionManager, int projectID, string userName) : base(connectionManager, projectID, userName)
        {
        }

        public DrawingsController(int projectID, string userName) : base(projectID, userName)
        {
        }

        public bool CanEdit()
        {
            return HasRight(Rights.EditDrawings);
        }

        public bool CanDownload()
        {
            return HasRight(Rights.DownloadDrawings);
        }

        public bool CanEditSendingSlips()
        {
            return HasRight(Rights.EditSendingSlips);
        }

        public bool CanArchive()
        {
            return HasRight(Rights.ArchiveDrawings);
        }

        public bool CanEditOptions()
        {
            return HasRight(Rights.ProjectOptions);
        }

        public bool CanPrint()
        {
            return HasRight(Rights.PrintDrawings);
        }
        #endregion

        #region Drawings
        public List<Drawing> GetDrawings()
        {
            var query = (from Drawing x in context.Drawings where x.ProjectID == projectID orderby x.Number select x);
            return Executor.GetList(query);
        }

        public Drawing GetDrawing(int id)
        {
            var query = (from Drawing x in context.Drawings where x.ID == id select x);
            return Executor.GetFirstOrDefault(query);
        }

        public void LoadDrawingDetails(List<Drawing> items)
        {
            if (items == null || items.Count == 0)
            {
                return;
            }
            var ids = items.ConvertAll(x => x.ID);
            // The result is not returned: loading attaches the navigations to the tracked drawings.
            var query = (from Drawing x in context.Drawings.Include(i => i.Versions.Select(v => v.Files)).Include(i => i.Versions.Select(v => v.Changes)).Include(i => i.History).Include(i => i.Attachments) where ids.Contains(x.ID) select x);
            Executor.GetList(query);
        }

        public Drawing AddDrawing()
        {
            var item = new Drawing()
            {
                ProjectID = projectID
            };
            context.Drawings.Add(item);
            return item;
        }

        /// <summary>
        /// The new version becomes the drawing's current one; its index counts the versions from
        /// "0".
        /// </summary>
        public DrawingVersion AddDrawingVersion(Drawing drawing)
        {
            var item = new DrawingVersion()
            {
                Index = drawing.Versions.Count.ToString()
            };
            drawing.Versions.Add(item);
            return item;
        }

        /// <summary>
        /// Adds the record of a file the caller uploads; the caller sets its stored ID. Null when
        /// the file is missing.
        /// </summary>
        public DrawingFile AddDrawingFile(DrawingVersion version, string fileName)
        {
            if (!File.Exists(fileName))
            {
                OnDataError(new FileNotFoundException(string.Format(ResX.CMS.FileNotFound, fileName)));
                return null;
            }
            var file = new FileInfo(fileName);
            var item = new DrawingFile()
            {
                FileName = file.Name,
                FileDate = file.LastWriteTime,
                FileSize = (int)(file.Length / 1024)
            };
            version.Files.Add(item);
            return item;
        }

        /// <summary>
        /// Deletes the drawing with its versions, their files and changes, its history,
        /// attachments and the sendings of it; the stored files are deleted on save.
        /// </summary>
        public void DeleteDrawing(Drawing item)
        {
            Executor.GetList(from SendingDrawing x in context.Set<SendingDrawing>() where x.Drawing.ID == item.ID select x).ForEach(x => DeleteSendingDrawing(x));
            item.Versions.ToList().ForEach(x => DeleteDrawingVersion(x));
            item.History.ToList().ForEach(x => DeleteItem(x, context.DrawingHistoryItems));
            item.Attachments.ToList().ForEach(x => DeleteAttachment(x));
            DeleteItem(item, context.Drawings);
        }

        public void RefreshDrawing(Drawing item)
        {
            RefreshItem(item, context.Drawings);
        }

        /// <summary>
        /// The copy gets the drawing's data and a copy of its current version with copies of the
        /// stored files. Its number is made by the project's scheme where that is valid.
        /// </summary>
        public Drawing CopyDrawing(Drawing source)
        {
            var item = AddDrawing();
            item.Name = source.Name;
            item.Description = source.Description;
            item.Scale = source.Scale;
            item.Size = source.Size;
            item.WBSItem = source.WBSItem;
            item.Designer = source.Designer;
            item.DesignPhase = source.DesignPhase;
            item.DesignState = source.DesignState;
            item.DrawingKind = source.DrawingKind;
            item.DrawingType = source.DrawingType;
            item.CustomAttribute = source.CustomAttribute;
            var sourceVersion = source.CurrentVersion;
            if (sourceVersion != null)
            {
                var version = AddDrawingVersion(item);
                version.Index = sourceVersion.Index;
                version.Name = sourceVersion.Name;
                version.DrawnBy = sourceVersion.DrawnBy;
                version.ApprovedBy = sourceVersion.ApprovedBy;
                foreach (var file in sourceVersion.Files.Where(x => x.GUID != null))
                {
                    var id = CopyFile(file.GUID.Value);
                    if (id != Guid.Empty)
                    {
                        UploadedFiles.Add(id);
                        version.Files.Add(new DrawingFile() { FileName = file.FileName, FileDate = file.FileDate, FileSize = file.FileSize, GUID = id, CRC = file.CRC });
                    }
                }
            }
            item.Number = DrawingNumberIsValid(GetProject(projectID).DrawingNumberDefinition) ? GetDrawingNumberFromData(item) : source.Number;
            return item;
        }

        public void AddHistoryItem(Drawing drawing, string text)
        {
            drawing.History.Add(new DrawingHistoryItem() { Date = DateTime.Now, InitiatedBy = UserName, Text = text });
        }
        #endregion

        #region Versions, files and changes
        /// <summary>
        /// Every version of the project's drawings, by drawing number.
        /// </summary>
        public List<DrawingVersion> GetDrawingVersions()
        {
            var query = (from DrawingVersion x in context.DrawingVersions.Include(i => i.Drawing) where x.Drawing.ProjectID == projectID orderby x.Drawing.Number, x.ID select x);
            return Executor.GetList(query);
        }

        /// <summary>
        /// Deletes the version with its files and changes; the stored files are deleted on save.
        /// </summary>
        public void DeleteDrawingVersion(DrawingVersion item)
        {
            item.Files.ToList().ForEach(x => DeleteDrawingFile(x));
            item.Changes.ToList().ForEach(x => DeleteDrawingChange(x));
            DeleteItem(item, context.DrawingVersions);
        }

        public List<DrawingChange> GetDrawingChanges(DrawingVersion version)
        {
            return version.Changes.ToList();
        }

        public DrawingChange AddDrawingChange(DrawingVersion version)
        {
            var item = new DrawingChange();
            version.Changes.Add(item);
            return item;
        }

        public void DeleteDrawingChange(DrawingChange item)
        {
            DeleteItem(item, context.Set<DrawingChange>());
        }

        public void DeleteDrawingFile(DrawingFile item)
        {
            DeleteFileAttachment(item, context.Set<DrawingFile>());
        }

        /// <summary>
        /// Writes the files of the drawing's current version into the folder under their names;
        /// a file already there is replaced only when overwrite is set.
        /// </summary>
        public void DownloadFile(Drawing drawing, string folder, bool overwrite)
        {
            var version = drawing?.CurrentVersion;
            if (version == null)
            {
                return;
            }
            foreach (var file in version.Files.Where(x => x.GUID != null))
            {
                try
                {
                    var fileName = Path.Combine(folder, Path.GetFileName(file.FileName));
                    if (File.Exists(fileName))
                    {
                        if (!overwrite)
                        {
                            continue;
                        }
                        File.Delete(fileName);
                    }
                    DownloadFile(file.GUID.Value, fileName, GetCRC(file));
                }
                catch (Exception ex)
                {
                    OnDataError(ex);
                }
            }
        }

        /// <summary>
        /// The stored file's bytes; null without a stored file or when its checksum differs.
        /// </summary>
        public byte[] DownloadFile(DrawingFile file)
        {
            if (file?.GUID == null)
            {
                return null;
            }
            return DownloadFile(file.GUID.Value, GetCRC(file));
        }

        /// <summary>
        /// Downloads the file into the temporary folder and opens it with the program the system
        /// associates with it.
        /// </summary>
        public void OpenDrawing(DrawingFile file)
        {
            if (file?.GUID == null)
            {
                return;
            }
            try
            {
                var fileName = Path.Combine(Globals.TempPath, Path.GetFileName(file.FileName));
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
                DownloadFile(file.GUID.Value, fileName, GetCRC(file));
                Process.Start(new ProcessStartInfo(fileName) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                OnDataError(ex);
            }
        }

        /// <summary>
        /// Archives every version of the drawings: each file goes to "number/index/file name" in
        /// the folder, or with compress into one zip file named after the project there.
        /// </summary>
        public void ExportAllDrawings(string folder, bool compress, IEnumerable<Drawing> drawings)
        {
            var files = new List<Tuple<string[], DrawingFile>>();
            foreach (var drawing in drawings)
            {
                var drawingFolder = CMS.Tools.SystemTools.IO.GetValidFileName(drawing.Number ?? drawing.Description ?? drawing.ID.ToString());
                foreach (var version in drawing.Versions)
                {
                    var versionFolder = CMS.Tools.SystemTools.IO.GetValidFileName(version.Index ?? version.ID.ToString());
                    files.AddRange(version.Files.Select(x => Tuple.Create(new[] { drawingFolder, versionFolder, Path.GetFileName(x.FileName) }, x)));
                }
            }
            if (compress)
            {
                var fileName = Path.Combine(folder, CMS.Tools.SystemTools.IO.GetValidFileName(GetProject(projectID).Name) + ".zip");
                using (var stream = File.Create(fileName))
                using (var archive = new ZipArchive(stream, ZipArchiveMode.Create))
                {
                    foreach (var file in files)
                    {
                        var data = DownloadFile(file.Item2);
                        if (data != null)
                        {
                            using (var entry = archive.CreateEntry(string.Join("/", file.Item1)).Open())
                            {
                                entry.Write(data, 0, data.Length);
                            }
                        }
                    }
                }
                return;
            }
            foreach (var file in files)
            {
                var data = DownloadFile(file.Item2);
                if (data != null)
                {
                    var fileName = Path.Combine(folder, Path.Combine(file.Item1));
                    Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                    File.WriteAllBytes(fileName, data);
                }
            }
        }

        private static uint? GetCRC(DrawingFile file)
        {
            return file.CRC == null ? (uint?)null : (uint)file.CRC;
        }
        #endregion

        #region Sending items
        public List<SendingItem> GetSendingItems()
        {
            var query = (from SendingItem x in context.SendingItems where x.ProjectID == projectID orderby x.ID select x);
            return Executor.GetList(query);
        }

        public SendingItem AddIncomingSendingItem()
        {
            var item = new IncomingSendingItem()
            {
                ProjectID = projectID
            };
            context.SendingItems.Add(item);
            return item;
        }

        public SendingItem AddOutgoingSendingItem()
        {
            var item = new OutgoingSendingItem()
            {
                ProjectID = projectID
            };
            context.SendingItems.Add(item);
            return item;
        }

        /// <summary>
        /// The answer to an outgoing sending: from its addressee to its sender, with its number
        /// and drawings.
        /// </summary>
        public SendingItem AddIncomingSendingItem(OutgoingSendingItem source)
        {
            return CopySendingItem(source, AddIncomingSendingItem());
        }

        /// <summary>
        /// The answer to an incoming sending: from its addressee to its sender, with its number
        /// and drawings.
        /// </summary>
        public SendingItem AddOutgoingSendingItem(IncomingSendingItem source)
        {
            return CopySendingItem(source, AddOutgoingSendingItem());
        }

        private SendingItem CopySendingItem(SendingItem source, SendingItem item)
        {
            item.SendingNumber = source.SendingNumber;
            item.SentBy = source.SentTo;
            item.SentTo = source.SentBy;
            foreach (var drawing in source.Drawings)
            {
                item.Drawings.Add(new SendingDrawing() { Drawing = drawing.Drawing, DrawingVersion = drawing.DrawingVersion });
            }
            return item;
        }

        public void DeleteSendingItem(SendingItem item)
        {
            item.Drawings.ToList().ForEach(x => DeleteSendingDrawing(x));
            DeleteItem(item, context.SendingItems);
        }

        public List<SendingDrawing> GetSendingDrawings(SendingItem item)
        {
            return item.Drawings.ToList();
        }

        public SendingDrawing AddSendingDrawing(SendingItem item, DrawingVersion version)
        {
            var sendingDrawing = new SendingDrawing()
            {
                Drawing = version.Drawing,
                DrawingVersion = version
            };
            item.Drawings.Add(sendingDrawing);
            return sendingDrawing;
        }

        public void DeleteSendingDrawing(SendingDrawing item)
        {
            DeleteItem(item, context.Set<SendingDrawing>());
        }
        #endregion

        #region Options
        public List<Designer> GetDesigners()
        {
            var query = (from Designer x in context.Designers where x.ProjectID == projectID orderby x.Symbol select x);
            return Executor.GetList(query);
        }

        public Designer AddDesigner(Company company)
        {
            var item = new Designer()
            {
                ProjectID = projectID,
                Company = company
            };
            context.Designers.Add(item);
            return item;
        }

        /// <summary>
        /// The drawings of the designer lose it. The options below are deleted the same way.
        /// </summary>
        public void DeleteDesigner(Designer item)
        {
            Executor.GetList(context.Drawings.Include(x => x.Designer).Where(x => x.Designer.ID == item.ID)).ForEach(x => x.Designer = null);
            DeleteItem(item, context.Designers);
        }

        public List<DesignPhase> GetDesignPhases()
        {
            return GetProjectOptions(x => x.DesignPhases);
        }

        public DesignPhase AddDesignPhase(string name, string symbol)
        {
            return AddProjectOption(GetProject(projectID).DesignPhases, name, symbol);
        }

        public void DeleteDesignPhase(DesignPhase item)
        {
            Executor.GetList(context.Drawings.Include(x => x.DesignPhase).Where(x => x.DesignPhase.ID == item.ID)).ForEach(x => x.DesignPhase = null);
            DeleteItem(item, context.DesignPhases);
        }

        public List<DesignState> GetDesignStates()
        {
            return GetProjectOptions(x => x.DesignStates);
        }

        public DesignState AddDesignState(string name, string symbol)
        {
            return AddProjectOption(GetProject(projectID).DesignStates, name, symbol);
        }

        public void DeleteDesignState(DesignState item)
        {
            Executor.GetList(context.Drawings.Include(x => x.DesignState).Where(x => x.DesignState.ID == item.ID)).ForEach(x => x.DesignState = null);
            DeleteItem(item, context.DesignStates);
        }

        public List<DrawingKind> GetDrawingKinds()
        {
            return GetProjectOptions(x => x.DrawingKinds);
        }

        public DrawingKind AddDrawingKind(string name, string symbol)
        {
            return AddProjectOption(GetProject(projectID).DrawingKinds, name, symbol);
        }

        public void DeleteDrawingKind(DrawingKind item)
        {
            Executor.GetList(context.Drawings.Include(x => x.DrawingKind).Where(x => x.DrawingKind.ID == item.ID)).ForEach(x => x.DrawingKind = null);
            DeleteItem(item, context.DrawingKinds);
        }

        public List<DrawingType> GetDrawingTypes()
        {
            return GetProjectOptions(x => x.DrawingTypes);
        }

        public DrawingType AddDrawingType(string name, string symbol)
        {
            return AddProjectOption(GetProject(projectID).DrawingTypes, name, symbol);
        }

        public void DeleteDrawingType(DrawingType item)
        {
            Executor.GetList(context.Drawings.Include(x => x.DrawingType).Where(x => x.DrawingType.ID == item.ID)).ForEach(x => x.DrawingType = null);
            DeleteItem(item, context.DrawingTypes);
        }

        public List<DrawingCustomAttribute> GetCustomAttributes()
        {
            return GetProjectOptions(x => x.DrawingCustomAttributes);
        }

        public DrawingCustomAttribute AddCustomAttribute(string name, string symbol)
        {
            return AddProjectOption(GetProject(projectID).DrawingCustomAttributes, name, symbol);
        }

        public void DeleteCustomAttribute(DrawingCustomAttribute item)
        {
            Executor.GetList(context.Drawings.Include(x => x.CustomAttribute).Where(x => x.CustomAttribute.ID == item.ID)).ForEach(x => x.CustomAttribute = null);
            DeleteItem(item, context.DrawingCustomAttributes);
        }

        /// <summary>
        /// The library's design phases whose symbol the project lacks are added to it; only these
        /// are returned. The other AddXFromLibrary do the same.
        /// </summary>
        public List<DesignPhase> AddDesignPhasesFromLibrary()
        {
            using (var admin = new AdminController(UserName))
            {
                return AddOptionsFromLibrary(GetProject(projectID).DesignPhases, admin.GetDesignPhases(), AddDesignPhase);
            }
        }

        public List<DesignState> AddDesignStatesFromLibrary()
        {
            using (var admin = new AdminController(UserName))
            {
                return AddOptionsFromLibrary(GetProject(projectID).DesignStates, admin.GetDesignStates(), AddDesignState);
            }
        }

        public List<DrawingKind> AddDrawingKindsFromLibrary()
        {
            using (var admin = new AdminController(UserName))
            {
                return AddOptionsFromLibrary(GetProject(projectID).DrawingKinds, admin.GetDrawingKinds(), AddDrawingKind);
            }
        }

        public List<DrawingType> AddDrawingTypesFromLibrary()
        {
            using (var admin = new AdminController(UserName))
            {
                return AddOptionsFromLibrary(GetProject(projectID).DrawingTypes, admin.GetDrawingTypes(), AddDrawingType);
            }
        }

        private List<T> GetProjectOptions<T>(Expression<Func<Project, IEnumerable<T>>> options) where T : DrawingOption
        {
            var query = context.Projects.Where(x => x.ID == projectID).SelectMany(options).OrderBy(x => x.Order);
            return Executor.GetList(query);
        }

        /// <summary>
        /// The new option comes last.
        /// </summary>
        private static T AddProjectOption<T>(ICollection<T> options, string name, string symbol) where T : DrawingOption, new()
        {
            var item = new T()
            {
                Name = name,
                Symbol = symbol,
                Order = options.Count
            };
            options.Add(item);
            return item;
        }

        /// <summary>
        /// Compares with the project's options as the context holds them, added ones included.
        /// </summary>
        private static List<T> AddOptionsFromLibrary<T>(ICollection<T> options, IEnumerable<DrawingOption> library, Func<string, string, T> add) where T : DrawingOption
        {
            var result = new List<T>();
            foreach (var template in library)
            {
                if (!options.Any(x => x.Symbol == template.Symbol))
                {
                    result.Add(add(template.Name, template.Symbol));
                }
            }
            return result;
        }
        #endregion

        #region Drawing numbers
        /// <summary>
        /// A definition is valid when it isn't blank and every part in braces is a known one.
        /// </summary>
        public bool DrawingNumberIsValid(string definition)
        {
            return !string.IsNullOrWhiteSpace(definition) && numberPart.Replace(definition, string.Empty).IndexOfAny(new[] { '{', '}' }) < 0;
        }

        /// <summary>
        /// The number the project's definition gives the drawing. Its running number counts the
        /// drawings whose number differs in nothing else, by ID, a new drawing last. Throws when
        /// the definition is invalid.
        /// </summary>
        public string GetDrawingNumberFromData(Drawing drawing)
        {
            var definition = GetProject(projectID).DrawingNumberDefinition;
            if (!DrawingNumberIsValid(definition))
            {
                throw new FormatException(ResX.CMS.MessageDrawingNumberDefinitionInvalidWarning);
            }
            var key = FormatDrawingNumber(definition, drawing, 0);
            var counter = 1 + GetDrawings().Count(x => x != drawing && (drawing.ID == 0 || x.ID < drawing.ID) && FormatDrawingNumber(definition, x, 0) == key);
            return FormatDrawingNumber(definition, drawing, counter);
        }

        /// <summary>
        /// The number the definition gives a drawing with the first of each option; null when
        /// the definition is invalid.
        /// </summary>
        public string GetDrawingNumberExample(string definition)
        {
            if (!DrawingNumberIsValid(definition))
            {
                return null;
            }
            var drawing = new Drawing()
            {
                Designer = GetDesigners().FirstOrDefault(),
                DesignPhase = GetDesignPhases().FirstOrDefault(),
                DesignState = GetDesignStates().FirstOrDefault(),
                DrawingKind = GetDrawingKinds().FirstOrDefault(),
                DrawingType = GetDrawingTypes().FirstOrDefault(),
                CustomAttribute = GetCustomAttributes().FirstOrDefault(),
                WBSItem = GetAllWBSItems().FirstOrDefault()
            };
            return FormatDrawingNumber(definition, drawing, 1);
        }

        /// <summary>
        /// Gives every drawing of the project the number its data make by the project's
        /// definition, the same as GetDrawingNumberFromData; nothing changes when the definition
        /// is invalid.
        /// </summary>
        public void RefreshDrawingsNumbers()
        {
            var definition = GetProject(projectID).DrawingNumberDefinition;
            if (!DrawingNumberIsValid(definition))
            {
                OnDataError(new FormatException(ResX.CMS.MessageDrawingNumberDefinitionInvalidWarning));
                return;
            }
            var counters = new Dictionary<string, int>();
            foreach (var drawing in GetDrawings().OrderBy(x => x.ID))
            {
                var key = FormatDrawingNumber(definition, drawing, 0);
                counters[key] = counters.TryGetValue(key, out var counter) ? counter + 1 : 1;
                drawing.Number = FormatDrawingNumber(definition, drawing, counters[key]);
            }
        }

        /// <summary>
        /// A missing option gives an empty part.
        /// </summary>
        private static string FormatDrawingNumber(string definition, Drawing drawing, int counter)
        {
            return numberPart.Replace(definition, x =>
            {
                var part = x.Groups[1].Value;
                switch (part)
                {
                    case "Designer":
                        return drawing.Designer?.Symbol;
                    case "DesignPhase":
                        return drawing.DesignPhase?.Symbol;
                    case "DesignState":
                        return drawing.DesignState?.Symbol;
                    case "DrawingKind":
                        return drawing.DrawingKind?.Symbol;
                    case "DrawingType":
                        return drawing.DrawingType?.Symbol;
                    case "CustomAttribute":
                        return drawing.CustomAttribute?.Symbol;
                    case "WBS":
                        return drawing.WBSItem?.Symbol;
                    default:
                        return counter.ToString().PadLeft(part.Length, '0');
                }
            });
        }
        #endregion

        #region IAttachmentManager
        public List<DrawingAttachment> GetAttachments(Drawing item)
        {
            return item.Attachments.ToList();
        }

        public DrawingAttachment AddAttachment(Drawing item, string fileName)
        {
            return AddFileAttachment(item.Attachments, fileName);
        }

        public void DeleteAttachment(DrawingAttachment item)
        {
            DeleteFileAttachment(item, context.Set<DrawingAttachment>());
        }
        #endregion
    }
}
