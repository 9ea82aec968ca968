/*
 * Writes a takeoff project into a SQLite file named after the project with the suffix "
 * [V2.1].apdf" inside its folder, and writes template groups and items into a separate template
 * database. Save renames the old file when the project name changed, opens the file, creates any
 * missing tables and empties them. It then inserts the project row, plans, layers with their
 * groups and draw items, annotations and bookmarks. Every private insert method works through the
 * shared connection field, so they only work between the Open and Close inside Save. The INSERT
 * statements list no columns, so each value order must follow its CREATE TABLE column order.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using EasyPdfTakeoff.Collections;
using EasyPdfTakeoff.Core;
using EasyPdfTakeoff.Core.Abstract;
using EasyPdfTakeoff.Core.Entities;
using EasyPdfTakeoff.Core.Interfaces;
using EasyPdfTakeoff.Core.Utilities;
using EasyPdfTakeoff.Models;

namespace EasyPdfTakeoff.Data
{
    /// <summary>
    /// Holds the open connection for the current save in a field; Save and SaveTemplates both
    /// replace it, so one instance should run a single save at a time.
    /// </summary>
    public class ProjectFileExporter
    {
        // Инициализация объекта
        private SQLiteConnection connection;

        // Создание таблиц файла проекта, если их нет
        private readonly string createTablesCommandText =
            "CREATE TABLE IF NOT EXISTS Project (GuidProject TEXT, Name TEXT, ContactName TEXT, ContactInfo TEXT, Description TEXT, Comment TEXT, " +
            "CreationDate TEXT, LastModified TEXT, IsGrayscaleModeEnabled TEXT, IsAskGrayscaleModeEnabled TEXT, PathFolder TEXT);" +
            "CREATE TABLE IF NOT EXISTS Plans (PlanGuid TEXT, PlanName TEXT, OriginalImage BLOB, PreviewImage BLOB, Comment TEXT, CurrentScaleToolMetric INTEGER, " +
            "ScaleValue REAL, PageMultiple REAL, PageCount INTEGER, IsScaleSet TEXT, IsOpened TEXT, IsSelected TEXT, pageNumber INTEGER, pageWidth REAL, " +
            "pageHeight REAL, AnnotationJson TEXT, PDFdoc BLOB);" +
            "CREATE TABLE IF NOT EXISTS Layers (GuidLayer TEXT, Name TEXT);" +
            "CREATE TABLE IF NOT EXISTS Bookmarks (BookmarkGuid TEXT, BookmarkName TEXT, BookmarkImage BLOB);" +
            "CREATE TABLE IF NOT EXISTS Groups (GuidGroup TEXT, Name TEXT, IsVisible TEXT, IsFixed TEXT, GuidLayer TEXT);" +
            "CREATE TABLE IF NOT EXISTS DrawItems (GuidDrawItem TEXT, NameDrawItem TEXT, ColorDrawItem TEXT, Comment TEXT, Points TEXT, TypeObject TEXT, " +
            "Thickness REAL, Opacity REAL, TextSize REAL, TextNote TEXT, Count INTEGER, SlopeAngle REAL, Multiple REAL, GroupMultiple REAL, GroupCount INTEGER, " +
            "PageMultiple REAL, PageCount INTEGER, Rate REAL, Cost REAL, IsVisible TEXT, IsFixed TEXT, IsDefault TEXT, GuidPlan TEXT, GuidGroup TEXT, ItemData TEXT);" +
            "CREATE TABLE IF NOT EXISTS Annotations (GuidDrawItem TEXT, NameDrawItem TEXT, ColorDrawItem TEXT, Points TEXT, TypeObject TEXT, TextSize REAL, " +
            "Opacity REAL, Thickness REAL, TextNote TEXT, IsDefault TEXT, GuidPlan TEXT, GuidGroup TEXT, ItemData TEXT);";

        // SQL-команды для различных таблиц
        private readonly string insertProjectCommandText =
            "INSERT INTO 'Project' VALUES (@guidProject, @name, @contactName, @contactInfo, @description, @commment, @creationDate, @lastModified, @isGrayscaleModeEnabled, @isAskGrayscaleModeEnabled, @pathFolder);";

        /// <summary>
        /// Seventeen positional values in Plans column order; OriginalImage, PreviewImage and
        /// PDFdoc receive byte data prepared in InsertPlan.
        /// </summary>
        private readonly string insertPagesCommandText =
            "INSERT INTO Plans VALUES (@planGuid, @planName, @originalImage,  @previewImage " +
            ", @comment, @currentScaleToolMetric, @scaleValue, @pagemultiple, @pagecount, @isScaleSet, @isOpened, @isSelected,@pageNumber,@pageWidth " +
            ",@pageHeight ,@AnnotationJson ,@PDFdoc);";

        /// <summary>
        /// Two columns matching the Layers table; the layer's groups go to Groups and point back to
        /// it through GuidLayer.
        /// </summary>
        private readonly string insertLayersCommandText = "INSERT INTO Layers VALUES (@guidLayer, @name);";

        /// <summary>
        /// The image slot receives the bytes that InsertBookmark produces from the bookmark's
        /// bitmap.
        /// </summary>
        private readonly string insertBookmarksCommandText =
            "INSERT INTO Bookmarks VALUES (@bookmarkGuid, @bookmarkName, @bookmarkImage);";

        /// <summary>
        /// The last value, guidLayer, ties each group row to the layer it was saved under.
        /// </summary>
        private readonly string insertGroupCommandText =
            "INSERT INTO Groups VALUES (@guidGroup, @name, @isVisible, @isFixed, @guidLayer);";

        /// <summary>
        /// Twenty-five values in DrawItems column order; the count, multiple, rate and cost slots
        /// receive null for items that lack the matching interface.
        /// </summary>
        private readonly string insertDrawItemsCommandText =
            "INSERT INTO DrawItems VALUES (@guidDrawItem, @nameDrawItem, @colorDrawItem, @comment, @points, @typeObject, @thickness, @opacity, @TextSize, " +
            "@TextNote, @count, @slopeAngle, @multiple, @groupmultiple, @groupcount,  @pagemultiple, @pagecount, @rate, @cost, @isVisible, @isFixed, @isDefault, @guidPlan, @guidGroup,@ItemData);";

        /// <summary>
        /// TemplateGroup is not part of the CREATE script above, so the target file must already
        /// hold that table with these three columns in this order.
        /// </summary>
        private readonly string insertTemplateGroupCommandText =
            "INSERT INTO TemplateGroup VALUES (@guidGroup, @groupName, @groupDescription);";

        /// <summary>
        /// Eight positional values; guidGroup ties a template item to its TemplateGroup row.
        /// </summary>
        private readonly string insertTemplateItemCommandText =
            "INSERT INTO TemplateItem VALUES (@guidDrawItem, @name, @color, @comment, @typeObject, @rate, @cost, @guidGroup);";

        /// <summary>
        /// Thirteen values for Annotations, which unlike DrawItems has no comment, count, multiple,
        /// rate or cost columns.
        /// </summary>
        private readonly string insertAnnotationCommandText =
            "INSERT INTO Annotations VALUES (@GuidDrawItem, @NameDrawItem, @ColorDrawItem, @points, @typeObject, @TextSize, @opacity, @thickness, @TextNote, @isDefault, @guidPlan, @guidGroup, @ItemData);";

        // Метод Save сохраняет проект в базу данных SQLite
        public async void Save(Models.Project project)
        {
            // Проверка переименования проекта, если оригинальное имя не пустое
            if (!string.IsNullOrEmpty(project.OriginalName))
            {
                // Если новое имя отличается от оригинального
                if (project.OriginalName != project.Name)
                {
                    // Формирование путей к старому и новому файлам
                    var OriginalPath = project.PathFolder + "\\" + project.OriginalName + " [V2.1].apdf";
                    // Both paths follow the same name pattern as the connection string below, so
                    // after the move the save rewrites the renamed file; if no old file exists,
                    // opening creates a new one at the new path. File.Move throws if a file with
                    // the new name is already present.
                    var NewPath = project.PathFolder + "\\" + project.Name + " [V2.1].apdf";

                    // Если файл с исходным именем существует, переименовываем его
                    if (File.Exists(OriginalPath)) File.Move(OriginalPath, NewPath);
                }
            }


            // Начинаем измерение времени выполнения операции сохранения
            var stopwatch = new Stopwatch();
            // Timing covers table setup, clearing and all inserts; the elapsed milliseconds are
            // only written to the console.
            stopwatch.Start();

            // Создаем соединение с базой данных SQLite
            connection = new SQLiteConnection("Data Source=" + project.PathFolder + "\\" + project.Name + " [V2.1].apdf;Version=3;");
            using SQLiteConnection projectConnection = connection;
            // Opening creates the database file if it does not exist yet; the using declaration
            // above still disposes the connection if a later step throws.
            connection.Open();
            // IF NOT EXISTS keeps an existing file's tables together with their old rows, which is
            // why every table is emptied next.
            using (var create_cmd = new SQLiteCommand(createTablesCommandText, connection)) create_cmd.ExecuteNonQuery();

            // Each save rewrites the whole file: all rows are deleted, then the current state is
            // inserted. No transaction wraps these statements, so an exception part-way leaves
            // only the rows written up to that point.
            DeleteAllRecords();
            InsertProject(project);

            // Вставка планов документа (одно соединение SQLite не используется из нескольких потоков)
            project.PlanCollection.ToList().ForEach(plan => InsertPlan(plan));

            // Вставка слоев
            project.Layers.ToList().ForEach(layer => InsertLayer(layer));


            // Вставка аннотаций и закладок
            SaveAnnotations(project.Annotations);
            // Bookmarks are read through the name Project rather than from the project argument.
            Project.Bookmarks.ToList().ForEach(bookmark => InsertBookmark(bookmark));


            //Стоп проверки времени загрузки
            System.Console.WriteLine(stopwatch.ElapsedMilliseconds);
            stopwatch.Stop();

            // Закрываем соединение с базой данных
            connection.Close();
            connection.Dispose();
        }

        // Сохраняет шаблоны в базу шаблонов (таблицы создаёт ProjectFileImporter.LoadTemplateFile)
        public void SaveTemplates(string fileName, IEnumerable<TemplateGroup> templateGroups, IEnumerable<TemplateItem> templateItems)
        {
            // If fileName does not exist, Open creates an empty file, and the DELETE below then
            // fails because the template tables are missing.
            connection = new SQLiteConnection($"Data Source={fileName};Version=3;");
            using SQLiteConnection templateConnection = connection;
            connection.Open();
            // Both template tables are cleared first, so the saved templates replace whatever the
            // file held.
            using (var delete_cmd = new SQLiteCommand("DELETE FROM TemplateGroup; DELETE FROM TemplateItem;", connection)) delete_cmd.ExecuteNonQuery();
            // Groups are written before items; each insert builds and disposes its own command.
            foreach (var group in templateGroups)
            {
                using var group_cmd = new SQLiteCommand(insertTemplateGroupCommandText, connection);
                group_cmd.Parameters.AddWithValue("@guidGroup", group.GuidGroup);
                group_cmd.Parameters.AddWithValue("@groupName", group.NameGroup);
                group_cmd.Parameters.AddWithValue("@groupDescription", group.DescriptionGroup);
                group_cmd.ExecuteNonQuery();
            }
            // Each item keeps its own GuidGroup, so its row matches a group row only if that group
            // was among templateGroups.
            foreach (var item in templateItems)
            {
                using var item_cmd = new SQLiteCommand(insertTemplateItemCommandText, connection);
                item_cmd.Parameters.AddWithValue("@guidDrawItem", item.GuidDrawItem);
                item_cmd.Parameters.AddWithValue("@name", item.Name);
                item_cmd.Parameters.AddWithValue("@color", item.Color);
                item_cmd.Parameters.AddWithValue("@comment", item.Comment);
                item_cmd.Parameters.AddWithValue("@typeObject", item.TypeObject);
                item_cmd.Parameters.AddWithValue("@rate", item.Rate);
                item_cmd.Parameters.AddWithValue("@cost", item.Cost);
                item_cmd.Parameters.AddWithValue("@guidGroup", item.GuidGroup);
                item_cmd.ExecuteNonQuery();
            }
            // Reached only when every insert succeeded; otherwise the using declaration disposes
            // the connection.
            connection.Close();
            connection.Dispose();
        }

        // Метод для удаления всех записей из таблиц
        private void DeleteAllRecords()
        {
            // Runs on the connection opened in Save; the order of deletes does not matter because
            // the tables declare no keys or references between them.
            using var deleteProjectCmd = new SQLiteCommand("DELETE FROM Project", connection);
            deleteProjectCmd.ExecuteNonQuery();

            using var deletePlansCmd = new SQLiteCommand("DELETE FROM Plans", connection);
            deletePlansCmd.ExecuteNonQuery();

            using var deleteLayersCmd = new SQLiteCommand("DELETE FROM Layers", connection);
            deleteLayersCmd.ExecuteNonQuery();

            using var deleteDrawItemsCmd = new SQLiteCommand("DELETE FROM DrawItems", connection);
            deleteDrawItemsCmd.ExecuteNonQuery();

            using var deleteGroupsCmd = new SQLiteCommand("DELETE FROM Groups", connection);
            deleteGroupsCmd.ExecuteNonQuery();

            using var deleteBookmarksCmd = new SQLiteCommand("DELETE FROM Bookmarks", connection);
            deleteBookmarksCmd.ExecuteNonQuery();

            using var deleteAnnotationsCmd = new SQLiteCommand("DELETE FROM Annotations", connection);
            deleteAnnotationsCmd.ExecuteNonQuery();
        }

        // Метод для вставки данных о проекте в базу данных
        private void InsertProject(Models.Project project)
        {
            // Parameters are matched by name, so the spellings here, including @commment, must
            // stay identical to those in insertProjectCommandText.
            using var project_cmd = new SQLiteCommand(insertProjectCommandText, connection);
            // GUIDs are stored in their string form, as are all other Guid columns written by this
            // class.
            project_cmd.Parameters.AddWithValue("@guidProject", project.GuidProject.ToString());
            project_cmd.Parameters.AddWithValue("@name", project.Name);
            project_cmd.Parameters.AddWithValue("@contactName", project.ContactName);
            project_cmd.Parameters.AddWithValue("@contactInfo", project.ContactInfo);
            project_cmd.Parameters.AddWithValue("@description", project.Description);
            project_cmd.Parameters.AddWithValue("@commment", project.Comment);
            // The "s" format writes a sortable timestamp in the yyyy-MM-ddTHH:mm:ss pattern with
            // no time zone part.
            project_cmd.Parameters.AddWithValue("@creationDate", project.CreationDate.ToString("s"));
            project_cmd.Parameters.AddWithValue("@lastModified", project.LastModified.ToString("s"));
            // Booleans go in as the text "True" or "False", which is why these columns are
            // declared TEXT.
            project_cmd.Parameters.AddWithValue("@isGrayscaleModeEnabled", project.IsGrayscaleModeEnabled.ToString());
            project_cmd.Parameters.AddWithValue("@isAskGrayscaleModeEnabled",
                project.IsAskGrayscaleModeEnabled.ToString());
            project_cmd.Parameters.AddWithValue("@pathFolder", project.PathFolder);
            project_cmd.ExecuteNonQuery();
        }

        // Метод для вставки данных о странице плана в базу данных
        private void InsertPlan(PageNavigationItem pageNavigationItem)
        {
            using var plans_cmd = new SQLiteCommand(insertPagesCommandText, connection);
            plans_cmd.Prepare();
            // Both images are turned into byte arrays for the BLOB columns before binding.
            var OriginalImage = Utilities.ConvertBitmapSourceToByteArray(pageNavigationItem.OriginalImage);
            var PreviewImage = Utilities.ConvertBitmapSourceToByteArray(pageNavigationItem.PreviewImage);

            plans_cmd.Parameters.AddWithValue("@planGuid", pageNavigationItem.PlanGuid.ToString());
            plans_cmd.Parameters.AddWithValue("@planName", pageNavigationItem.PlanName);
            plans_cmd.Parameters.AddWithValue("@comment", pageNavigationItem.Comment);
            // The scale metric comes from ScaleTool rather than the page, so every plan row in one
            // save gets the same value, stored as its integer enum value.
            plans_cmd.Parameters.AddWithValue("@currentScaleToolMetric", (int)ScaleTool.CurrentScaleToolMetric);
            plans_cmd.Parameters.AddWithValue("@scaleValue", pageNavigationItem.PlanScale.ScaleValue);
            plans_cmd.Parameters.AddWithValue("@pagemultiple", pageNavigationItem.DefaultMultiple);
            plans_cmd.Parameters.AddWithValue("@pagecount", pageNavigationItem.DefaultCount);
            plans_cmd.Parameters.AddWithValue("@isScaleSet", pageNavigationItem.IsScaleSet.ToString());
            plans_cmd.Parameters.AddWithValue("@isOpened", pageNavigationItem.IsOpened.ToString());
            plans_cmd.Parameters.AddWithValue("@isSelected", pageNavigationItem.IsSelected.ToString());
            plans_cmd.Parameters.AddWithValue("@originalImage", OriginalImage);
            plans_cmd.Parameters.AddWithValue("@previewImage", PreviewImage);
            // PDFdoc is bound with an explicit Binary type instead of AddWithValue, so the column
            // receives it as a BLOB.
            var PDFdocParameter = new SQLiteParameter(
                "@PDFdoc",
                DbType.Binary)
            {
                Value = pageNavigationItem.PDFdoc
            };
            plans_cmd.Parameters.Add(PDFdocParameter);
            plans_cmd.Parameters.AddWithValue("@pageNumber", pageNavigationItem.PageNumber);
            plans_cmd.Parameters.AddWithValue("@pageWidth", pageNavigationItem.PageWidth);
            plans_cmd.Parameters.AddWithValue("@pageHeight", pageNavigationItem.PageHeight);
            plans_cmd.Parameters.AddWithValue("@AnnotationJson", pageNavigationItem.AnnotationJson);
            plans_cmd.ExecuteNonQuery();
        }

        // Метод для вставки данных о слое в базу данных
        private void InsertLayer(Layer layer)
        {
            // The layer row is written before its groups; each group row then carries this layer's
            // GUID.
            using (var layers_cmd = new SQLiteCommand(insertLayersCommandText, connection))
            {
                layers_cmd.Parameters.AddWithValue("@guidLayer", layer.GuidLayer.ToString());
                layers_cmd.Parameters.AddWithValue("@name", layer.Name);
                layers_cmd.ExecuteNonQuery();
            }

            foreach (var group in layer.Groups) InsertGroup(group, layer.GuidLayer);
        }

        // Метод для вставки данных о группе в базу данных
        private void InsertGroup(GroupDrawItems group, System.Guid layerGuid)
        {
            using (var groups_cmd = new SQLiteCommand(insertGroupCommandText, connection))
            {
                groups_cmd.Parameters.AddWithValue("@guidGroup", group.GuidGroupDrawItem.ToString());
                groups_cmd.Parameters.AddWithValue("@name", group.NameDrawItem.ToString());
                groups_cmd.Parameters.AddWithValue("@isVisible", group.IsVisible.ToString());
                groups_cmd.Parameters.AddWithValue("@isFixed", group.IsFixed.ToString());
                groups_cmd.Parameters.AddWithValue("@guidLayer", layerGuid.ToString());
                groups_cmd.ExecuteNonQuery();
            }

            // The group's default draw item is written first with IsDefault True, followed by
            // every regular item with False; all of them carry the group's GUID.
            InsertDrawItem(group.GetDefaultDrawItem(), group.GuidGroupDrawItem, true);
            foreach (var drawItem in group.DrawItems) InsertDrawItem(drawItem, group.GuidGroupDrawItem);
        }

        // Метод для вставки данных о закладке в базу данных
        private void InsertBookmark(Bookmark bookmark)
        {
            using var bookmarks_cmd = new SQLiteCommand(insertBookmarksCommandText, connection);
            bookmarks_cmd.Prepare();
            // The bookmark image is converted to bytes the same way the plan images are.
            var BookmarkImage = Utilities.ConvertBitmapSourceToByteArray(bookmark.BookmarkImage);

            bookmarks_cmd.Parameters.AddWithValue("@bookmarkGuid", bookmark.BookmarkGuid.ToString());
            bookmarks_cmd.Parameters.AddWithValue("@bookmarkName", bookmark.BookmarkName);
            bookmarks_cmd.Parameters.AddWithValue("@bookmarkImage", BookmarkImage);
            bookmarks_cmd.ExecuteNonQuery();
        }

        // Метод для вставки данных об объекте рисования в базу данных
        private void InsertDrawItem(DrawItem drawItem, System.Guid groupGuid, bool IsDefault = false)
        {
            // Fields common to every DrawItem are bound directly; the interface-specific ones
            // below come from as-casts.
            using var drawItems_cmd = new SQLiteCommand(insertDrawItemsCommandText, connection);
            drawItems_cmd.Parameters.AddWithValue("@guidDrawItem", drawItem.GuidDrawItem.ToString());
            drawItems_cmd.Parameters.AddWithValue("@nameDrawItem", drawItem.NameDrawItem);
            drawItems_cmd.Parameters.AddWithValue("@colorDrawItem", drawItem.ColorDrawItem.ToString());
            drawItems_cmd.Parameters.AddWithValue("@comment", drawItem.Comment);
            drawItems_cmd.Parameters.AddWithValue("@points", drawItem.Points.ToString());
            drawItems_cmd.Parameters.AddWithValue("@typeObject", drawItem.TypeObject.Name);
            drawItems_cmd.Parameters.AddWithValue("@thickness", drawItem.Thickness);
            drawItems_cmd.Parameters.AddWithValue("@opacity", drawItem.OpacityBackground);
            drawItems_cmd.Parameters.AddWithValue("@TextSize", drawItem.FontSize);
            // For an item that doesn't implement ITextable the ?. yields null, and the same holds
            // for ICountable and ICalculable below, so those parameters carry null instead of a
            // value.
            drawItems_cmd.Parameters.AddWithValue("@TextNote", (drawItem as ITextable)?.Text);
            drawItems_cmd.Parameters.AddWithValue("@count", (drawItem as ICountable)?.Count);
            drawItems_cmd.Parameters.AddWithValue("@slopeAngle", (drawItem as ICountable)?.SlopeAngle);
            drawItems_cmd.Parameters.AddWithValue("@multiple", (drawItem as ICountable)?.Multiple);
            drawItems_cmd.Parameters.AddWithValue("@groupmultiple", (drawItem as ICountable)?.GroupMultiple);
            drawItems_cmd.Parameters.AddWithValue("@groupcount", (drawItem as ICountable)?.GroupCount);
            drawItems_cmd.Parameters.AddWithValue("@pagemultiple", (drawItem as ICountable)?.PageMultiple);
            drawItems_cmd.Parameters.AddWithValue("@pagecount", (drawItem as ICountable)?.PageCount);
            // Cost and rate are bound in the opposite order to the SQL text, which works because
            // parameters match by name.
            drawItems_cmd.Parameters.AddWithValue("@cost", (drawItem as ICalculable)?.Cost);
            drawItems_cmd.Parameters.AddWithValue("@rate", (drawItem as ICalculable)?.Rate);
            drawItems_cmd.Parameters.AddWithValue("@ItemData", drawItem.ItemData);
            // Only Visible counts as visible: Hidden and Collapsed are both saved as "False".
            drawItems_cmd.Parameters.AddWithValue("@isVisible",
                (drawItem.Visibility == System.Windows.Visibility.Visible).ToString());
            drawItems_cmd.Parameters.AddWithValue("@isFixed", drawItem.IsFixed.ToString());
            // Callers pass true only for a group's default draw item.
            drawItems_cmd.Parameters.AddWithValue("@isDefault", IsDefault.ToString());
            drawItems_cmd.Parameters.AddWithValue("@guidPlan", drawItem.GuidPlan.ToString());
            drawItems_cmd.Parameters.AddWithValue("@guidGroup", groupGuid.ToString());
            drawItems_cmd.ExecuteNonQuery();
        }

        // Сохранение аннотации
        private void SaveAnnotations(Layer layer)
        {
            // Сохранение аннотаций для слоя
            foreach (var group in layer.Groups)
            {
                // Same order as InsertGroup: the group's default item first with IsDefault True,
                // then each regular item; the annotation layer itself gets no Layers or Groups
                // row.
                SaveAnnotation(group.GetDefaultDrawItem(), group.GuidGroupDrawItem, true);
                foreach (var drawItem in group.DrawItems) SaveAnnotation(drawItem, group.GuidGroupDrawItem);
            }
        }

        // Метод для вставки данных об аннотации в базу данных
        private void SaveAnnotation(DrawItem drawItem, System.Guid groupGuid, bool IsDefault = false)
        {
            // Writes to Annotations instead of DrawItems, with the smaller column set.
            using var drawItems_cmd = new SQLiteCommand(insertAnnotationCommandText, connection);
            drawItems_cmd.Prepare();

            drawItems_cmd.Parameters.AddWithValue("@GuidDrawItem", drawItem.GuidDrawItem.ToString());
            drawItems_cmd.Parameters.AddWithValue("@NameDrawItem", drawItem.NameDrawItem);
            drawItems_cmd.Parameters.AddWithValue("@ColorDrawItem", drawItem.ColorDrawItem.ToString());
            drawItems_cmd.Parameters.AddWithValue("@points", drawItem.Points.ToString());
            drawItems_cmd.Parameters.AddWithValue("@typeObject", drawItem.TypeObject.Name);
            // Text size comes from ITextable.TextSize here, whereas InsertDrawItem stores
            // DrawItem.FontSize; non-text items get null.
            drawItems_cmd.Parameters.AddWithValue("@TextSize", (drawItem as ITextable)?.TextSize);
            drawItems_cmd.Parameters.AddWithValue("@opacity", drawItem.OpacityBackground);
            drawItems_cmd.Parameters.AddWithValue("@thickness", drawItem.Thickness);
            drawItems_cmd.Parameters.AddWithValue("@TextNote", (drawItem as ITextable)?.Text);
            drawItems_cmd.Parameters.AddWithValue("@isDefault", IsDefault.ToString());
            drawItems_cmd.Parameters.AddWithValue("@guidPlan", drawItem.GuidPlan.ToString());
            drawItems_cmd.Parameters.AddWithValue("@guidGroup", groupGuid.ToString());
            drawItems_cmd.Parameters.AddWithValue("@ItemData", drawItem.ItemData);
            drawItems_cmd.ExecuteNonQuery();
        }
    }
}
