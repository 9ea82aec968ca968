/*
 * Builds a two-level tree of template groups and their template items, and turns a selected
 * template into a new drawing item for the current plan tab. The constructor loads templates
 * through the view model and adds tree nodes by hand. The selection handler reads the template
 * from the chosen node and picks a drawing type from its TypeObject string. It copies the
 * template's color, name, comment, cost and rate, takes the page multiple and count from the tab,
 * and passes the item to the tab's CreateNewDrawGroup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using EasyPdfTakeoff.Models;
using EasyPdfTakeoff.ViewModels;
using EasyPdfTakeoff.Core.Abstract;

namespace EasyPdfTakeoff.Controls.Panels
{
    public partial class ToolBoxPanel : UserControl
    {
        /// <summary>
        /// Created and filled once in the constructor; templates are not reloaded afterwards.
        /// </summary>
        private ToolboxViewModel _toolboxViewModel;

        public ToolBoxPanel()
        {
            InitializeComponent();

            // Template Toolbar
            this._toolboxViewModel = new ToolboxViewModel();
            this._toolboxViewModel.ImportTemplates();

            // WPF throws InvalidOperationException if Items is changed while ItemsSource is set,
            // so it is cleared before nodes are added directly.
            TemplateTreeView.ItemsSource = null;

            foreach (TemplateGroup templateGroup in this._toolboxViewModel.TemplateGroups)
            {
                // Group nodes get no DataContext of their own, so they inherit the tree's, which
                // is not a TemplateItem; the selection handler therefore ignores them.
                TreeViewItem treeViewItem = new TreeViewItem { Header = templateGroup.NameGroup, Tag = templateGroup};

                foreach (TemplateItem templateItem in templateGroup.TemplateItems) 
                {
                    // DataContext is set to the template so the selection handler can recover it
                    // with an "as" cast.
                    TreeViewItem treeViewItemChild = new TreeViewItem { Header = templateItem.Name, Tag = templateItem, DataContext = templateItem };
                    treeViewItem.Items.Add(treeViewItemChild);
                }

                TemplateTreeView.Items.Add(treeViewItem);

            }
        }

        private void TemplateTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Nodes are added as TreeViewItem objects, so the selected value is the node itself
            // rather than a data object.
            var item = (TreeViewItem)e.NewValue;
            var templateItem = item.DataContext as TemplateItem;

            // Null here means a group node was selected, and nothing is created.
            if(templateItem != null)
            {
                var convertColor = new BrushConverter();
                // The template's color string goes through BrushConverter, so values like "Red" or
                // "#FF0000" both work and yield a SolidColorBrush.
                SolidColorBrush colorBrush = (SolidColorBrush)convertColor.ConvertFromString(templateItem.Color);
                // The tree's DataContext is treated as the active PlanTabItem, which supplies the
                // default page multiple and count for every new item.
                PlanTabItem currentTab = (PlanTabItem)TemplateTreeView.DataContext;

                // The comparisons are exact and case-sensitive: "Polyline" creates a Perimenter
                // and "Box" a Rectangle, and any other value creates nothing.
                if(templateItem.TypeObject == "Line")
                {
                    DrawItem line = new Line
                    {
                        ColorDrawItem = colorBrush,
                        NameDrawItem = templateItem.Name,
                        PageMultiple = currentTab.DefaultMultiple,
                        PageCount = currentTab.DefaultCount,
                        Comment = templateItem.Comment,
                        Cost = templateItem.Cost,
                        Rate = templateItem.Rate
                        
                    };

                    // A new draw group is created each time the selection moves to a template
                    // node.
                    currentTab.CreateNewDrawGroup(line);
                }
                else if(templateItem.TypeObject == "Polyline")
                {
                    DrawItem polyline = new Perimenter
                    {
                        ColorDrawItem = colorBrush,
                        NameDrawItem = templateItem.Name,
                        PageMultiple = currentTab.DefaultMultiple,
                        PageCount = currentTab.DefaultCount,
                        Comment = templateItem.Comment,
                        Cost = templateItem.Cost,
                        Rate = templateItem.Rate

                    };

                    currentTab.CreateNewDrawGroup(polyline);
                }
                else if(templateItem.TypeObject == "Box")
                {
                    DrawItem rectangle = new Rectangle
                    {
                        ColorDrawItem = colorBrush,
                        NameDrawItem = templateItem.Name,
                        PageMultiple = currentTab.DefaultMultiple,
                        PageCount = currentTab.DefaultCount,
                        Comment = templateItem.Comment,
                        Cost = templateItem.Cost,
                        Rate = templateItem.Rate
                    };

                    currentTab.CreateNewDrawGroup(rectangle);
                }
                else if (templateItem.TypeObject == "Area")
                {
                    DrawItem area = new Area
                    {
                        ColorDrawItem = colorBrush,
                        NameDrawItem = templateItem.Name,
                        PageMultiple = currentTab.DefaultMultiple,
                        PageCount = currentTab.DefaultCount,
                        Comment = templateItem.Comment,
                        Cost = templateItem.Cost,
                        Rate = templateItem.Rate
                    };

                    currentTab.CreateNewDrawGroup(area);
                }
                else if (templateItem.TypeObject == "Counter")
                {
                    DrawItem counter = new Counter
                    {
                        ColorDrawItem = colorBrush,
                        NameDrawItem = templateItem.Name,
                        PageMultiple = currentTab.DefaultMultiple,
                        PageCount = currentTab.DefaultCount,
                        Comment = templateItem.Comment,
                        Cost = templateItem.Cost,
                        Rate = templateItem.Rate
                    };

                    currentTab.CreateNewDrawGroup(counter);
                }
            }
        }
    }
}
