/*
 * Reads a saved takeoff project from a SQLite file into a Project object graph, and reads a
 * separate template database into template groups. LoadProjectFile opens a connection into the
 * shared connection field, reads the Project row, then calls LoadPlans, LoadLayers,
 * LoadAnnotations and LoadBookmarks in that order, all through that field. LoadPlans has to run
 * before LoadLayers because LoadDrawItems looks up each item's scale in
 * currentProject.PlanCollection. LoadLayers calls LoadGroups for each layer and LoadDrawItems for
 * each group, rebuilding drawing objects from their type strings and point strings.
 * LoadTemplateFile opens its own connection into the same field, creates the template tables if
 * they are missing, and joins items to groups by GuidGroup.
 */
using EasyPdfTakeoff.Collections;
using EasyPdfTakeoff.Controls;
using EasyPdfTakeoff.Controls.DrawItems;
using EasyPdfTakeoff.Core;
using EasyPdfTakeoff.Core.Abstract;
using EasyPdfTakeoff.Core.Entities;
using EasyPdfTakeoff.Core.Enums;
using EasyPdfTakeoff.Core.Interfaces;
using EasyPdfTakeoff.Core.Utilities;
using EasyPdfTakeoff.Extensions;
using EasyPdfTakeoff.Models;
using EasyPdfTakeoff.ViewModels;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SQLite;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace EasyPdfTakeoff.Data
{
    /// <summary>
    /// Holds one open connection and one project at a time in fields, so one instance can run only
    /// one load at a time. The private loaders read from whichever connection the running public
    /// loader opened.
    /// </summary>
    public class ProjectFileImporter
    {
        /// <summary>
        /// Set by LoadProjectFile and LoadTemplateFile, and read by every other loader. It is
        /// closed and disposed at the end of each load, so the public LoadPlans works only while
        /// LoadProjectFile has the connection open.
        /// </summary>
        SQLiteConnection connection;
        /// <summary>
        /// Replaced by each LoadProjectFile call. LoadDrawItems reads its PlanCollection to attach
        /// plan scales, so it must be filled before the layers are loaded.
        /// </summary>
        Project currentProject;
        readonly string SelectProjectTableCommandText = "SELECT * FROM Project";
        /// <summary>
        /// The two CREATE statements are joined into one command text when a template file is
        /// opened. IF NOT EXISTS lets a new or empty template file load as zero groups instead of
        /// failing in the SELECTs that follow.
        /// </summary>
        readonly string CreateTemplateGroupTableCommandText = "CREATE TABLE IF NOT EXISTS TemplateGroup (GuidGroup TEXT, GroupName TEXT, GroupDescription TEXT);";
        readonly string CreateTemplateItemTableCommandText = "CREATE TABLE IF NOT EXISTS TemplateItem (GuidDrawItem TEXT, Name TEXT, Color TEXT, Comment TEXT, TypeObject TEXT, Rate REAL,Cost REAL, GuidGroup TEXT);";

        /// <summary>
        /// Builds a Project from the Project, Plans, Layers, Groups, DrawItems, Annotations and
        /// Bookmarks tables of the file. Any Parse or cast failure throws out of the method. The
        /// using declaration below still disposes the connection on that path, and the explicit
        /// Close and Dispose at the end cover the normal path.
        /// </summary>
        public Project LoadProjectFile(string fileName)
        {
            connection = new SQLiteConnection($"Data Source={fileName};Version=3;");
            using SQLiteConnection projectConnection = connection;
            connection.Open();
            // A fresh Project on each call, so nothing from an earlier load carries over into this
            // one.
            currentProject = new Project();
            using (SQLiteCommand command = new SQLiteCommand(SelectProjectTableCommandText, connection))
            {
                using (SQLiteDataReader dataReader = command.ExecuteReader())
                {
                    // Each row overwrites the same properties, so if there are several rows the
                    // last one wins. If there are none, the properties keep their defaults and the
                    // loading continues.
                    while (dataReader.Read())
                    {
                        currentProject.GuidProject = Guid.Parse(dataReader["GuidProject"].ToString());
                        currentProject.Name = dataReader["Name"].ToString();
                        currentProject.ContactName = dataReader["ContactName"].ToString();
                        currentProject.ContactInfo = dataReader["ContactInfo"].ToString();
                        currentProject.Description = dataReader["Description"].ToString();
                        currentProject.Comment = dataReader["Comment"].ToString();
                        // DateTime.Parse and bool.Parse throw FormatException on text they cannot
                        // read, which aborts the whole load. bool.Parse accepts "True" or "False"
                        // in any letter case.
                        currentProject.CreationDate = DateTime.Parse(dataReader["CreationDate"].ToString());
                        currentProject.LastModified = DateTime.Parse(dataReader["LastModified"].ToString());
                        currentProject.IsGrayscaleModeEnabled = bool.Parse(dataReader["IsGrayscaleModeEnabled"].ToString());
                        currentProject.IsAskGrayscaleModeEnabled = bool.Parse(dataReader["IsAskGrayscaleModeEnabled"].ToString());
                        currentProject.PathFolder = dataReader["PathFolder"].ToString();
                    }
                    dataReader.Close();
                }
            }
            // This is the path the project would have if it were still at its recorded place and
            // name. For example, PathFolder "D:\Jobs" and Name "Tower" give "D:\Jobs\Tower
            // [V2.1].apdf". The comparison is ordinal, so a path that differs only in letter case
            // also counts as a different place.
            string savedFileName = currentProject.PathFolder + "\\" + currentProject.Name + " [V2.1].apdf";
            if (savedFileName != fileName)
            {
                // The file was moved or renamed, so the folder and name are taken from the path
                // actually opened. This keeps a later save next to the opened file.
                string directoryPath = System.IO.Path.GetDirectoryName(fileName);
                // For example, "Tower copy [V2.1].apdf" gives the name "Tower copy". Every
                // occurrence of the marker is removed, not only a trailing one.
                string fileNameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(fileName).Replace(" [V2.1]", string.Empty);
                currentProject.PathFolder = directoryPath;
                currentProject.Name = fileNameWithoutExtension;
                currentProject.OriginalName = fileNameWithoutExtension;
            }
            // The order matters. LoadDrawItems, which LoadLayers reaches, resolves each item's
            // PlanScale against this PlanCollection, so the plans must be loaded first.
            currentProject.PlanCollection = LoadPlans();
            currentProject.Layers = LoadLayers();
            currentProject.Annotations = LoadAnnotations();
            // Bookmarks is set through the Project type rather than this instance, so it is shared
            // state that each project load replaces.
            Project.Bookmarks = LoadBookmarks();

            connection.Close();
            connection.Dispose();
            return currentProject;
        }

        /// <summary>
        /// Загружает группы шаблонов с их шаблонами из базы шаблонов (таблицы создаются, если их нет).
        /// </summary>
        public List<TemplateGroup> LoadTemplateFile(string fileName)
        {
            // With this connection string, opening a path that does not exist creates an empty
            // database file, and the CREATE statements below then give it both tables.
            connection = new SQLiteConnection($"Data Source={fileName};Version=3;");
            using SQLiteConnection templateConnection = connection;
            connection.Open();
            using (SQLiteCommand command = new SQLiteCommand(CreateTemplateGroupTableCommandText + CreateTemplateItemTableCommandText, connection))
                command.ExecuteNonQuery();
            List<TemplateGroup> templateGroups = LoadTemplateGroup();
            List<TemplateItem> templateItems = LoadTemplateItem();
            // The string GuidGroup values are matched with ordinal equality. Items whose GuidGroup
            // matches no group are not attached anywhere, and a group with no items gets an empty
            // list.
            templateGroups.ForEach(g => g.TemplateItems = templateItems.Where(t => t.GuidGroup == g.GuidGroup).ToList());
            connection.Close();
            connection.Dispose();
            return templateGroups;
        }
        /// <summary>
        /// Turns each Plans row into a PageNavigationItem that holds its images, PDF bytes, scale
        /// and page settings. The items come back sorted by PageNumber rather than in row order.
        /// </summary>
        public ObservableCollection<PageNavigationItem> LoadPlans()
        {
            ObservableCollection<PageNavigationItem> Items = new ObservableCollection<PageNavigationItem>();
            using (SQLiteCommand command = new SQLiteCommand("SELECT * FROM Plans", connection))
            {
                using (SQLiteDataReader dataReader = command.ExecuteReader())
                {
                    while (dataReader.Read())
                    {
                        PageNavigationItem item = new PageNavigationItem
                        {
                            PlanGuid = Guid.Parse(dataReader["PlanGuid"].ToString()),
                            PlanName = dataReader["PlanName"].ToString(),
                            OriginalImage = Utilities.ConvertByteArrayToBitmapImage((byte[])dataReader["OriginalImage"]),
                            PreviewImage = Utilities.ConvertByteArrayToBitmapImage((byte[])dataReader["PreviewImage"]),
                            Comment = dataReader["Comment"]?.ToString(),
                            CanvasContent = new Canvas()
                        };
                        // This is a static setting, so each row overwrites it and the last plan
                        // read decides the unit in effect after loading.
                        ScaleTool.CurrentScaleToolMetric = (ScaleToolMetrics)int.Parse(dataReader["CurrentScaleToolMetric"].ToString());
                        // Each plan gets its own ScaleTool, and only ScaleValue is restored from
                        // the row. LoadDrawItems later hands this instance to the draw items that
                        // sit on the plan.
                        item.PlanScale = new ScaleTool
                        {
                            ScaleValue = double.Parse(dataReader["ScaleValue"].ToString()),
                        };
                        item.DefaultCount = int.Parse(dataReader["PageCount"].ToString());
                        item.DefaultMultiple = double.Parse(dataReader["PageMultiple"].ToString());
                        item.IsScaleSet = bool.Parse(dataReader["IsScaleSet"].ToString());
                        item.IsOpened = bool.Parse(dataReader["IsOpened"].ToString());
                        item.IsSelected = bool.Parse(dataReader["IsSelected"].ToString());
                        item.PageNumber = int.Parse(dataReader["pageNumber"].ToString());
                        item.AnnotationJson = dataReader["AnnotationJson"].ToString();
                        
                        // A missing or non-blob PDFdoc is logged to the console and then rethrown,
                        // so a plan without its PDF stops the load.
                        try
                        {
                            byte[] pdfByteArray = (byte[])dataReader["PDFdoc"];
                            item.PDFdoc = pdfByteArray;
                        }
                        catch (Exception ex)
                        {

                            Console.WriteLine("Error loading PDF: " + ex.Message);
                            throw;
                        }
                        // Parse errors and a missing pageWidth column are both caught, so files
                        // without these columns still load with a size of 1 by 1.
                        try
                        {
                            item.PageWidth = double.Parse(dataReader["pageWidth"].ToString());
                        }
                        catch (Exception)
                        {
                            item.PageWidth = 1;
                        }
                        try
                        {
                            item.PageHeight = double.Parse(dataReader["pageHeight"].ToString());
                        }
                        catch (Exception)
                        {
                            item.PageHeight = 1;
                        }
                        Items.Add(item);
                    }
                    // OrderBy is stable, so plans with equal PageNumber keep their file order.
                    // This creates a new collection that replaces the one built above.
                    Items = Items.OrderBy(c => c.PageNumber).ToObservableCollection();
                    dataReader.Close();
                }
            }

            return Items;
        }
        /// <summary>
        /// Reads every layer, fills each one with its groups and draw items, and marks the first
        /// layer as selected.
        /// </summary>
        LayerCollection LoadLayers()
        {

            LayerCollection layers = new LayerCollection();
            // The main window view model subscribes before any layer is added, so it sees every
            // Add. This requires the WPF main window and its MainWindowViewModel to exist before a
            // project is loaded.
            layers.CollectionChanged += Application.Current.MainWindow.DataContext.As<MainWindowViewModel>().Layers_CollectionChanged;
            using SQLiteCommand sQLiteCommand = new SQLiteCommand("SELECT * FROM Layers", connection);
            // Columns are read by position: 0 is the layer GUID text and 1 is its name.
            SQLiteDataReader LayerReader = sQLiteCommand.ExecuteReader();
            while (LayerReader.Read())
            {
                layers.Add(new Layer
                {
                    GuidLayer = Guid.Parse(LayerReader.GetString(0)),
                    Name = LayerReader.GetString(1)
                });
            }
            // The layer reader is finished and closed before the per-layer group queries run on
            // the same connection.
            LayerReader.Close();

            for (int i = 0; i < layers.Count; i++)
            {
                ObservableCollection<GroupDrawItems> groups = LoadGroups(layers[i].GuidLayer);
                // The groups are added one by one into the layer's existing Groups collection
                // rather than replacing it.
                groups.ToList().ForEach(t => layers[i].Groups.Add(t));
            }


            if (layers.Count > 0)
            {
                // Only the first layer in file order is selected. With no layers, nothing is
                // selected.
                layers.FirstOrDefault().IsSelected = true;
            }
            return layers;
        }

        /// <summary>
        /// Loads the groups of one layer, using a parameterised query on the GuidLayer text, then
        /// fills each group's draw items and copies the group count and multiple from its first
        /// item.
        /// </summary>
        ObservableCollection<GroupDrawItems> LoadGroups(Guid GuidLayer)
        {
            ObservableCollection<GroupDrawItems> Groups = new ObservableCollection<GroupDrawItems>();

            SQLiteDataReader GroupReader;
            using (SQLiteCommand command = new SQLiteCommand("SELECT * FROM Groups WHERE GuidLayer=@GuidLayer", connection))
            {
                command.Parameters.AddWithValue("@GuidLayer", GuidLayer.ToString());
                GroupReader = command.ExecuteReader();
            }
            while (GroupReader.Read())
            {
                // Columns 0 and 1 are read by position as the group GUID text and the group name.
                // The flags are read by column name.
                GroupDrawItems group = new GroupDrawItems
                {
                    GuidGroupDrawItem = Guid.Parse(GroupReader.GetString(0)),
                    NameDrawItem = GroupReader.GetString(1),
                    IsVisible = bool.Parse(GroupReader["IsVisible"].ToString()),
                    IsFixed = bool.Parse(GroupReader["IsFixed"].ToString())
                };
                Groups.Add(group);
            }
            GroupReader.Close();

            // This second pass starts only after the group reader is closed, because LoadDrawItems
            // runs its own query for every group.
            for (int i = 0; i < Groups.Count; i++)
            {
                GroupDrawItems group = Groups[i];
                LoadDrawItems(ref group);
                if (group.DrawItems.Any())
                {
                    // The first item in read order supplies the group's count and multiple. That
                    // item can be the default item or a placed one, depending on the order of the
                    // rows.
                    if (group.DrawItems.FirstOrDefault() is ICountable)
                    {

                        group.GroupCount = (group.DrawItems.FirstOrDefault() as ICountable).GroupCount;
                        group.GroupMultiple = (group.DrawItems.FirstOrDefault() as ICountable).GroupMultiple;
                    }
                }

                // Stores the group back in its slot in case LoadDrawItems replaced the reference
                // passed by ref.
                Groups[i] = group;
            }
            return Groups;
        }
        /// <summary>
        /// Reads every bookmark with its name and image. A NULL BookmarkImage makes the byte[] cast
        /// throw.
        /// </summary>
        ObservableCollection<Bookmark> LoadBookmarks()
        {
            ObservableCollection<Bookmark> Bookmarks = new ObservableCollection<Bookmark>();

            using SQLiteCommand sQLiteCommand = new SQLiteCommand($"SELECT * FROM Bookmarks", connection);
            SQLiteDataReader BookmarkReader = sQLiteCommand.ExecuteReader();
            while (BookmarkReader.Read())
            {
                Bookmarks.Add(new Bookmark
                {
                    BookmarkGuid = Guid.Parse(BookmarkReader["BookmarkGuid"].ToString()),
                    BookmarkName = BookmarkReader["BookmarkName"].ToString(),
                    BookmarkImage = Utilities.ConvertByteArrayToBitmapImage((byte[])BookmarkReader["BookmarkImage"])
                });
            }
            BookmarkReader.Close();

            return Bookmarks;
        }
        /// <summary>
        /// Rebuilds note annotations in two passes. First, every row becomes a TempAnnotation with
        /// parsed points. Then the rows are grouped by GuidGroup, and each group becomes one
        /// GroupDrawItems that holds a default item and one placed item, all collected on a new
        /// Layer.
        /// </summary>
        Layer LoadAnnotations()
        {
            Layer layer = new Layer();
            using SQLiteCommand sQLiteCommand = new SQLiteCommand("SELECT * FROM Annotations", connection);
            using SQLiteDataReader annotationReader = sQLiteCommand.ExecuteReader();
            List<TempAnnotation> TempAnnotations = new List<TempAnnotation>();
            while (annotationReader.Read())
            {
                TempAnnotation tempAnnotation = new TempAnnotation
                {
                    GuidDrawItem = Guid.Parse(annotationReader["GuidDrawItem"].ToString()),
                    NameDrawItem = (annotationReader["NameDrawItem"].ToString()),
                    ColorDrawItem = new SolidColorBrush((Color)ColorConverter.ConvertFromString(annotationReader["ColorDrawItem"].ToString())),
                    TypeObject = annotationReader["TypeObject"].ToString(),
                    FontSize = double.Parse(annotationReader["TextSize"].ToString()),
                    Opacity = double.Parse(annotationReader["Opacity"].ToString()),
                    Thickness = double.Parse(annotationReader["Thickness"].ToString()),
                    Text = annotationReader["TextNote"].ToString(),
                    IsDefault = bool.Parse(annotationReader["IsDefault"].ToString()),
                    GuidPlan = Guid.Parse(annotationReader["GuidPlan"].ToString()),
                    GuidGroup = Guid.Parse(annotationReader["GuidGroup"].ToString()),
                    ItemData = annotationReader["ItemData"].ToString(),
                };
                Debug.WriteLine(tempAnnotation.GuidDrawItem.ToString() + "  -  " + tempAnnotation.GuidPlan.ToString());
                PointCollection pointCollection = new PointCollection();
                string points = annotationReader["Points"].ToString();
                if (!string.IsNullOrEmpty(points))
                {
                    // Points are stored as pairs separated by single spaces. The pair separator is
                    // ';' if any ';' appears and ',' otherwise. For example, "10;20 30;40" and
                    // "10,20 30,40" both give (10,20) and (30,40).
                    char separator = points.Contains(';') ? ';' : ',';
                    points.Split(' ')
                        .Select(t => new Point(double.Parse(t.Split(separator)[0]), double.Parse(t.Split(separator)[1])))
                        .ToList()
                        .ForEach(pointCollection.Add);
                }
                tempAnnotation.Points = pointCollection;
                TempAnnotations.Add(tempAnnotation);
            }
            annotationReader.Close();
            sQLiteCommand.Dispose();
            // All rows that share a GuidGroup describe one annotation group. Within a group, the
            // plan GUID tells the template row apart from the drawn row.
            var TempGroups = TempAnnotations.GroupBy(t => t.GuidGroup);
            foreach (var TempGroup in TempGroups)
            {
                GroupDrawItems group = new GroupDrawItems();
                // The row with an empty GuidPlan is the group's default template, and the first
                // row with a plan is the item actually placed on a page. Any further placed rows
                // in the group are ignored.
                TempAnnotation annotation = TempGroup.FirstOrDefault(t => t.GuidPlan == Guid.Empty);
                TempAnnotation drawItemPlan = TempGroup.FirstOrDefault(t => t.GuidPlan != Guid.Empty);
                //create group define

                DrawItem defaultdrawitem = null;
                DrawItem drawItem = null;
                // The default row's TypeObject chooses the class for both objects. Any type
                // outside these five skips the whole group.
                switch (annotation.TypeObject)
                {
                    case "ArrowRectNote":
                        defaultdrawitem = new ArrowRectNote();
                        drawItem = new ArrowRectNote();
                        break;

                    case "CloudNote":
                        defaultdrawitem = new CloudNote();
                        drawItem = new CloudNote();
                        break;
                    case "CircleNote":
                        defaultdrawitem = new CircleNote();
                        drawItem = new CircleNote();
                        break;
                    case "RectNote":
                        defaultdrawitem = new RectNote();
                        drawItem = new RectNote();
                        break;
                    case "TextNote":
                        defaultdrawitem = new TextNote();
                        drawItem = new TextNote();
                        break;
                    default:
                        continue;
                }
                //create defaultdrawitem

                defaultdrawitem.GuidDrawItem = annotation.GuidDrawItem;
                defaultdrawitem.NameDrawItem = annotation.NameDrawItem;
                defaultdrawitem.ColorDrawItem = annotation.ColorDrawItem;
                defaultdrawitem.OpacityBackground = annotation.Opacity;

                defaultdrawitem.Thickness = annotation.Thickness;
                // Text settings are set through ITextable on every note type handled here.
                defaultdrawitem.As<ITextable>().TextSize = annotation.FontSize;
                defaultdrawitem.As<ITextable>().Text = annotation.Text;
                defaultdrawitem.GuidPlan = annotation.GuidPlan;
                // A group that has a default row but no placed row is dropped here, after its
                // default item has been built but before anything is added to the layer.
                if (drawItemPlan == null) continue;
                drawItem.GuidDrawItem = drawItemPlan.GuidDrawItem;
                drawItem.NameDrawItem = drawItemPlan.NameDrawItem;
                drawItem.ColorDrawItem = drawItemPlan.ColorDrawItem;
                drawItem.OpacityBackground = drawItemPlan.Opacity;

                drawItem.Thickness = drawItemPlan.Thickness;
                // Only the placed item gets points. The default item works as a style template and
                // has no geometry.
                drawItemPlan.Points.ToList()
                    .ForEach(p => drawItem.Points.Add(p));
                drawItem.As<ITextable>().TextSize = drawItemPlan.FontSize;
                drawItem.As<ITextable>().Text = drawItemPlan.Text;
                drawItem.GuidPlan = drawItemPlan.GuidPlan;
                // The group takes its GUID from the default row, and its opacity and thickness
                // from the placed item.
                group.GuidGroupDrawItem = annotation.GuidGroup;
                group.SetDefaultDrawItem(defaultdrawitem);
                group.AddAction(drawItem);
                group.OpacityBackground = drawItem.OpacityBackground;
                group.Thickness = drawItem.Thickness;
                layer.Groups.Add(group);
            }
            return layer;
        }
        /// <summary>
        /// Reads every TemplateGroup row into a TemplateGroup, with GUIDs kept as strings. The
        /// items are attached afterwards by LoadTemplateFile.
        /// </summary>
        List<TemplateGroup> LoadTemplateGroup()
        {

            using SQLiteCommand sQLiteCommand = new SQLiteCommand($"SELECT * FROM TemplateGroup", connection);
            SQLiteDataReader TemplateGroupReader = sQLiteCommand.ExecuteReader();
            List<TemplateGroup> templateGroups = new List<TemplateGroup>();
            while (TemplateGroupReader.Read())
            {
                TemplateGroup templateGroup = new TemplateGroup();
                templateGroup.GuidGroup = TemplateGroupReader["GuidGroup"].ToString();
                templateGroup.NameGroup = TemplateGroupReader["GroupName"].ToString();
                templateGroup.DescriptionGroup = TemplateGroupReader["GroupDescription"].ToString();
                templateGroups.Add(templateGroup);
            }
            TemplateGroupReader.Close();
            return templateGroups;
        }
        /// <summary>
        /// Reads every TemplateItem row. Rate and Cost go through float.Parse, so a NULL or empty
        /// value in either column throws and stops the template load.
        /// </summary>
        List<TemplateItem> LoadTemplateItem()
        {
            List<TemplateItem> templateItems = new List<TemplateItem>();
            using SQLiteCommand sQLiteCommand = new SQLiteCommand($"SELECT * FROM TemplateItem", connection);

            using SQLiteDataReader TemplateItemReader = sQLiteCommand.ExecuteReader();
            while (TemplateItemReader.Read())
            {
                TemplateItem templateItem = new TemplateItem
                {
                    GuidDrawItem = TemplateItemReader["GuidDrawItem"].ToString(),
                    Name = TemplateItemReader["Name"].ToString(),
                    Color = TemplateItemReader["Color"].ToString(),
                    TypeObject = TemplateItemReader["TypeObject"].ToString(),
                    Comment = TemplateItemReader["Comment"].ToString(),
                    Rate = float.Parse(TemplateItemReader["Rate"].ToString()),
                    Cost = float.Parse(TemplateItemReader["Cost"].ToString()),
                    GuidGroup = TemplateItemReader["GuidGroup"].ToString()
                };
                templateItems.Add(templateItem);
            }


            return templateItems;
        }
        /// <summary>
        /// Loads every DrawItems row for the group's GUID, builds the concrete item named by the
        /// type text in column 5, and adds it to the group either as the default item or as a drawn
        /// action.
        /// </summary>
        void LoadDrawItems(ref GroupDrawItems group)
        {
            using SQLiteCommand DrawItemCommand = new SQLiteCommand("SELECT * FROM DrawItems WHERE GuidGroup = @GuidGroup", connection);
            DrawItemCommand.Parameters.AddWithValue("@GuidGroup", group.GuidGroupDrawItem.ToString());
            using SQLiteDataReader DrawItemReader = DrawItemCommand.ExecuteReader();
            while (DrawItemReader.Read())
            {
                // Columns are read partly by position: 0 is the GUID, 1 the name, 2 the color, 4
                // the points and 5 the type.
                string typeObject = DrawItemReader.GetString(5);
                DrawItem drawItem = null;
                // Each type restores only its own extra columns, here the rate, count, multiples,
                // opacity, slope or text. "Perimenter" has to match the stored type text exactly.
                // Mark reads nothing beyond the shared fields set after the switch.
                switch (typeObject)
                {
                    case "Area":
                        drawItem = new Area();
                        (drawItem as Area).Rate = double.Parse(DrawItemReader["Rate"].ToString());
                        (drawItem as Area).Count = int.Parse(DrawItemReader["Count"].ToString());
                        (drawItem as Area).Multiple = double.Parse(DrawItemReader["Multiple"].ToString());
                        (drawItem as Area).GroupMultiple = double.Parse(DrawItemReader["GroupMultiple"].ToString());
                        (drawItem as Area).GroupCount = int.Parse(DrawItemReader["GroupCount"].ToString());
                        (drawItem as Area).PageMultiple = double.Parse(DrawItemReader["PageMultiple"].ToString());
                        (drawItem as Area).PageCount = int.Parse(DrawItemReader["PageCount"].ToString());
                        (drawItem as Area).OpacityBackground = double.Parse(DrawItemReader["Opacity"].ToString());
                        break;
                    case "Rectangle":
                        drawItem = new Rectangle();
                        (drawItem as Rectangle).Rate = double.Parse(DrawItemReader["Rate"].ToString());
                        (drawItem as Rectangle).Count = int.Parse(DrawItemReader["Count"].ToString());
                        (drawItem as Rectangle).Multiple = double.Parse(DrawItemReader["Multiple"].ToString());
                        (drawItem as Rectangle).GroupMultiple = double.Parse(DrawItemReader["GroupMultiple"].ToString());
                        (drawItem as Rectangle).GroupCount = int.Parse(DrawItemReader["GroupCount"].ToString());
                        (drawItem as Rectangle).PageMultiple = double.Parse(DrawItemReader["PageMultiple"].ToString());
                        (drawItem as Rectangle).PageCount = int.Parse(DrawItemReader["PageCount"].ToString());
                        (drawItem as Rectangle).OpacityBackground = double.Parse(DrawItemReader["Opacity"].ToString());
                        break;
                    case "Counter":
                        drawItem = new Counter();
                        (drawItem as Counter).Thickness = double.Parse(DrawItemReader["Thickness"].ToString());
                        (drawItem as Counter).TextSize = double.Parse(DrawItemReader["TextSize"].ToString());
                        (drawItem as Counter).Text = DrawItemReader["TextNote"].ToString();
                        (drawItem as Counter).Rate = double.Parse(DrawItemReader["Rate"].ToString());
                        (drawItem as Counter).Count = int.Parse(DrawItemReader["Count"].ToString());
                        (drawItem as Counter).Multiple = double.Parse(DrawItemReader["Multiple"].ToString());
                        (drawItem as Counter).GroupMultiple = double.Parse(DrawItemReader["GroupMultiple"].ToString());
                        (drawItem as Counter).GroupCount = int.Parse(DrawItemReader["GroupCount"].ToString());
                        (drawItem as Counter).PageMultiple = double.Parse(DrawItemReader["PageMultiple"].ToString());
                        (drawItem as Counter).PageCount = int.Parse(DrawItemReader["PageCount"].ToString());
                        (drawItem as Counter).OpacityBackground = double.Parse(DrawItemReader["Opacity"].ToString());

                        break;
                    case "Mark":
                        drawItem = new Mark();
                        break;
                    case "Perimenter":
                        drawItem = new Perimenter();
                        (drawItem as Perimenter).SlopeAngle = double.Parse(DrawItemReader["SlopeAngle"].ToString());
                        (drawItem as Perimenter).Count = int.Parse(DrawItemReader["Count"].ToString());
                        (drawItem as Perimenter).Multiple = double.Parse(DrawItemReader["Multiple"].ToString());
                        (drawItem as Perimenter).Rate = double.Parse(DrawItemReader["Rate"].ToString());

                        (drawItem as Perimenter).GroupMultiple = double.Parse(DrawItemReader["GroupMultiple"].ToString());
                        (drawItem as Perimenter).GroupCount = int.Parse(DrawItemReader["GroupCount"].ToString());
                        (drawItem as Perimenter).PageMultiple = double.Parse(DrawItemReader["PageMultiple"].ToString());
                        (drawItem as Perimenter).PageCount = int.Parse(DrawItemReader["PageCount"].ToString());
                        (drawItem as Perimenter).Thickness = double.Parse(DrawItemReader["Thickness"].ToString());
                        (drawItem as Perimenter).OpacityBackground = double.Parse(DrawItemReader["Opacity"].ToString());
                        break;
                    case "Line":
                        drawItem = new Line();
                        (drawItem as Line).Count = int.Parse(DrawItemReader["Count"].ToString());
                        (drawItem as Line).SlopeAngle = double.Parse(DrawItemReader["SlopeAngle"].ToString());
                        (drawItem as Line).Multiple = double.Parse(DrawItemReader["Multiple"].ToString());
                        (drawItem as Line).Rate = double.Parse(DrawItemReader["Rate"].ToString());

                        (drawItem as Line).GroupMultiple = double.Parse(DrawItemReader["GroupMultiple"].ToString());
                        (drawItem as Line).GroupCount = int.Parse(DrawItemReader["GroupCount"].ToString());
                        (drawItem as Line).PageMultiple = double.Parse(DrawItemReader["PageMultiple"].ToString());
                        (drawItem as Line).PageCount = int.Parse(DrawItemReader["PageCount"].ToString());
                        (drawItem as Line).Thickness = double.Parse(DrawItemReader["Thickness"].ToString());
                        (drawItem as Line).OpacityBackground = double.Parse(DrawItemReader["Opacity"].ToString());
                        break;
                    case "TextNote":
                        drawItem = new TextNote();
                        (drawItem as TextNote).Thickness = double.Parse(DrawItemReader["Thickness"].ToString());
                        (drawItem as TextNote).Text = DrawItemReader["TextNote"].ToString();
                        (drawItem as TextNote).OpacityBackground = double.Parse(DrawItemReader["Opacity"].ToString());
                        break;
                }
                drawItem.GuidDrawItem = Guid.Parse(DrawItemReader.GetString(0));
                drawItem.NameDrawItem = DrawItemReader.GetString(1);
                // The stored color text goes through WPF ColorConverter, which accepts forms such
                // as "#FF0000" or a named color.
                drawItem.ColorDrawItem = new SolidColorBrush((Color)ColorConverter.ConvertFromString(DrawItemReader.GetString(2)));
                drawItem.Comment = DrawItemReader["Comment"].ToString();
                // FontSize is set from TextSize for every type, so it adds to the TextSize that
                // Counter sets in its own case.
                drawItem.FontSize = double.Parse(DrawItemReader["TextSize"].ToString());
                // The stored boolean maps to Visible or Collapsed, so a hidden item takes up no
                // layout space.
                drawItem.Visibility = bool.Parse(DrawItemReader["IsVisible"].ToString()) ? Visibility.Visible : Visibility.Collapsed;
                drawItem.IsFixed = bool.Parse(DrawItemReader["IsFixed"].ToString());
                drawItem.GuidPlan = Guid.Parse(DrawItemReader["GuidPlan"].ToString());
                // The item gets the ScaleTool of the plan it sits on, or null if no loaded plan
                // has that GUID. This lookup is why LoadPlans has to run first.
                drawItem.PlanScale = currentProject.PlanCollection.FirstOrDefault(t => t.PlanGuid == drawItem.GuidPlan)?.PlanScale;
                // Cost is read only for items that implement ICalculable. For other items the
                // column is ignored.
                if (drawItem is ICalculable calculable)
                    calculable.Cost = double.Parse(DrawItemReader["Cost"].ToString());
                drawItem.ItemData = DrawItemReader["ItemData"].ToString();
                string points = DrawItemReader.GetString(4);
                if (!string.IsNullOrEmpty(points))
                {
                    // The same point format as annotations: space-separated pairs split on ';' if
                    // present and on ',' otherwise. An empty string leaves the item without
                    // points.
                    char separator = points.Contains(';') ? ';' : ',';
                    foreach (var value in points.Split(' '))
                    {
                        drawItem.Points.Add(new Point(double.Parse(value.Split(separator)[0]), double.Parse(value.Split(separator)[1])));
                    }
                }
                bool isDefault = bool.Parse(DrawItemReader["IsDefault"].ToString());
                // Each loaded item starts in the Empty state, before it is handed to the group.
                drawItem.DrawItemState = DrawItemState.Empty;
                // A default row becomes the group's template item through SetDefaultDrawItem.
                // Every other row is added as a drawn action.
                if (isDefault)
                    group.SetDefaultDrawItem(drawItem);
                else
                    group.AddAction(drawItem);
            }
            DrawItemReader.Close();
            DrawItemCommand.Dispose();



        }
    }
}
