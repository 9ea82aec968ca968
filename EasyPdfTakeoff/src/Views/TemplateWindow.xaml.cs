/*
 * Provides the editor window for takeoff templates: named groups, and the items that belong to
 * each group. The constructor creates a ToolboxViewModel, imports the stored templates and binds
 * the group list to its TemplateGroups. Selecting a group filters TemplateItems by GuidGroup into
 * a new List that feeds ItemListBox, and it enables the item editors. Selecting an item points the
 * editors' DataContext at that item. Items are tied to groups only by the shared GuidGroup string,
 * so the handlers filter on it again each time. Closing the window calls SaveTemplates on the view
 * model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Diagnostics;

using EasyPdfTakeoff.Models;
using EasyPdfTakeoff.ViewModels;

namespace EasyPdfTakeoff.Views
{
    /// <summary>
    /// Interaction logic for TemplateWindow.xaml
    /// </summary>
    public partial class TemplateWindow : Window
    {
        /// <summary>
        /// Holds the template collections and the current group and item selection, which every
        /// handler reads and writes.
        /// </summary>
        private ToolboxViewModel toolboxViewModel;
        /// <summary>
        /// Captured in the constructor after the import, then used by the add and remove group
        /// handlers, while the item handlers go through toolboxViewModel.TemplateItems.
        /// </summary>
        private ObservableCollection<TemplateGroup> templateGroups;
        private ObservableCollection<TemplateItem> templateItems;

        /// <summary>
        /// Templates are imported before the collection references are taken and before
        /// GroupListBox is bound, so the list starts with the imported groups.
        /// </summary>
        public TemplateWindow()
        {
            InitializeComponent();

            toolboxViewModel = new ToolboxViewModel();
            toolboxViewModel.ImportTemplates();
            GroupNameTextbox.Text = "";
            GroupDescriptionTextbox.Text = "";
            templateGroups = toolboxViewModel.TemplateGroups;
            templateItems = toolboxViewModel.TemplateItems;
            // The source is an ObservableCollection, so groups added or removed later appear in
            // the list without rebinding.
            GroupListBox.ItemsSource = toolboxViewModel.TemplateGroups;
            GroupListBox.DisplayMemberPath = "NameGroup";
            // Clears any selection left by the import, so no group or item is active when the
            // window opens.
            toolboxViewModel.SelectedTemplateItem = null;
            toolboxViewModel.SelectedTemplateGroup = null;
        }

        /// <summary>
        /// Writes the picked color, as its string form, into the selected item. Red becomes
        /// "#FFFF0000", which ItemListBox_SelectionChanged parses back. The view model check covers
        /// the event firing before the constructor has created it.
        /// </summary>
        private void ColorPicker_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<Color?> e)
        {
            if (toolboxViewModel != null)
            {
                if (toolboxViewModel.SelectedTemplateItem != null)
                {
                    toolboxViewModel.SelectedTemplateItem.Color = ColorPicker.SelectedColor.ToString();
                }
            }
        }

        private void GroupListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Debug.WriteLine( ( (TemplateGroup)GroupListBox.SelectedItem )?.GuidGroup);
            // The cast yields null when the list has no selection, which disables the item editors
            // below.
            toolboxViewModel.SelectedTemplateGroup = (TemplateGroup)GroupListBox.SelectedItem;
            toolboxViewModel.SelectedTemplateItem = null;
            // Cleared first, so a group with no items never shows the previous group's items.
            ItemListBox.ItemsSource = null;

            GroupNameTextbox.DataContext = toolboxViewModel.SelectedTemplateGroup;
            GroupDescriptionTextbox.DataContext = toolboxViewModel.SelectedTemplateGroup;

            if (toolboxViewModel.TemplateItems != null)
            {
                if (toolboxViewModel.SelectedTemplateGroup != null)
                {
                    // ToList takes a snapshot, so items added to TemplateItems later are not shown
                    // until the list is rebuilt. AddItem and RemoveItem rebuild it for that
                    // reason.
                    var tempItems = toolboxViewModel.TemplateItems.Where(c => c.GuidGroup == toolboxViewModel.SelectedTemplateGroup.GuidGroup).ToList();
                    if (tempItems.Count > 0)
                    {
                        // Setting the source to null before assigning it forces the list to
                        // refresh even when the new source is equivalent.
                        ItemListBox.ItemsSource = null;
                        ItemListBox.ItemsSource = tempItems;
                        ItemListBox.DisplayMemberPath = "Name";
                    }
                    else
                    {
                        ItemListBox.ItemsSource = null;
                        toolboxViewModel.SelectedTemplateItem = null;
                    }
                }
            }

            // Item editing is allowed only while a group is selected, because every new item needs
            // the group's GuidGroup.
            if (toolboxViewModel.SelectedTemplateGroup != null)
            {
                ItemNameTextbox.IsEnabled = true;
                ItemCommentTextbox.IsEnabled = true;
                ColorPicker.IsEnabled = true;
                ItemTypeComboBox.IsEnabled = true;
                SellPriceTextbox.IsEnabled = true;
                ItemCostTextbox.IsEnabled = true;
            }
            else
            {
                ItemNameTextbox.IsEnabled = false;
                ItemCommentTextbox.IsEnabled = false;
                ColorPicker.IsEnabled = false;
                ItemTypeComboBox.IsEnabled = false;
                SellPriceTextbox.IsEnabled = false;
                ItemCostTextbox.IsEnabled = false;
            }

        }

        private void AddGroupButton_Click(object sender, RoutedEventArgs e)
        {
            ItemListBox.ItemsSource = null;
            toolboxViewModel.SelectedTemplateItem = null;

            // The name must be non-empty and must differ from every existing group name, compared
            // exactly. "Walls" and "walls" count as different names.
            if (templateGroups.Where(c => c.NameGroup == GroupNameTextbox.Text).Count() == 0 && GroupNameTextbox.Text != "")
            {
                TemplateGroup tempGroup = new TemplateGroup();
                // A fresh Guid string becomes the key that the group's items store in GuidGroup.
                tempGroup.GuidGroup = Guid.NewGuid().ToString();
                tempGroup.DescriptionGroup = GroupDescriptionTextbox.Text;
                tempGroup.NameGroup = GroupNameTextbox.Text;

                templateGroups.Add(tempGroup);
                // Only the view model's selection changes here. GroupListBox keeps its highlighted
                // entry, and the item list stays empty.
                toolboxViewModel.SelectedTemplateGroup = tempGroup;

                GroupNameTextbox.Text = "";
                GroupDescriptionTextbox.Text = "";
            }
            else
            {
                MessageBox.Show("Please enter a unique name for this group!");
            }
        }

        private void ClearGroupButton_Click(object sender, RoutedEventArgs e)
        {
            // The DataContext is detached before the text is blanked, so the blanking is not
            // applied to the former group through a binding on these boxes.
            GroupNameTextbox.DataContext = null;
            GroupDescriptionTextbox.DataContext = null;
            toolboxViewModel.SelectedTemplateGroup = null;

            GroupNameTextbox.Text = "";
            GroupDescriptionTextbox.Text = "";
        }

        private void RemoveGroupButton_Click(object sender, RoutedEventArgs e)
        {
            GroupNameTextbox.DataContext = null;
            GroupDescriptionTextbox.DataContext = null;
            toolboxViewModel.SelectedTemplateItem = null;
            ItemListBox.ItemsSource = null;


            //Gets all the items again
            //Used to select and delete based on the active group
            if (toolboxViewModel.SelectedTemplateGroup != null)
            {
                // The group's items are collected into a list first, so TemplateItems is not
                // modified while it is being enumerated. The items are removed before the group so
                // that none are left holding a GuidGroup with no matching group.
                var tempItems = toolboxViewModel.TemplateItems.Where(c => c.GuidGroup == toolboxViewModel.SelectedTemplateGroup.GuidGroup).ToList();
                if( tempItems.Count > 0)
                {
                    foreach ( var item in tempItems)
                    {
                        toolboxViewModel.TemplateItems.Remove(item);
                    }
                }
            }

            // With no group selected, this Remove finds nothing and the collection is unchanged.
            templateGroups.Remove(toolboxViewModel.SelectedTemplateGroup);

            toolboxViewModel.SelectedTemplateGroup = null;
            GroupNameTextbox.Text = "";
            GroupDescriptionTextbox.Text = "";
        }

        private void AddItemButton_Click(object sender, RoutedEventArgs e)
        {
            if (toolboxViewModel.SelectedTemplateGroup != null)
            {
                //Gets all the items again
                //Used to compare and make sure names aren't duplicated in group
                var tempItems = toolboxViewModel.TemplateItems.Where(c => c.GuidGroup == toolboxViewModel.SelectedTemplateGroup.GuidGroup).ToList();

                // The name must be unique only within the selected group. The same name is
                // accepted in another group, and an empty name is accepted once per group.
                if (tempItems.Where(c => c.Name == ItemNameTextbox.Text).Count() == 0)
                {
                    TemplateItem tempItem = new TemplateItem();
                    tempItem.Name = ItemNameTextbox.Text;
                    tempItem.Comment = ItemCommentTextbox.Text;
                    // With no color picked, the nullable's ToString gives an empty string.
                    tempItem.Color = ColorPicker.SelectedColor.ToString();
                    tempItem.TypeObject = ItemTypeComboBox.Text;

                    float tempValue;
                    // Unparseable or empty input becomes 0. For example "12.5" gives 12.5, while
                    // "" or "abc" gives 0. Parsing follows the current culture.
                    if (float.TryParse(SellPriceTextbox.Text, out tempValue)){
                        tempItem.Rate = tempValue;
                    }
                    else
                    {
                        tempItem.Rate = 0f;
                    }
                    if (float.TryParse(ItemCostTextbox.Text, out tempValue))
                    {
                        tempItem.Cost = tempValue;
                    }
                    else
                    {
                        tempItem.Cost = 0f;
                    }

                    tempItem.GuidGroup = toolboxViewModel.SelectedTemplateGroup.GuidGroup; //REQUIRED TO COMPARE IN THE GROUP

                    toolboxViewModel.TemplateItems.Add(tempItem);

                    //Gets all the items again
                    //Used to select based on the group
                    tempItems = toolboxViewModel.TemplateItems.Where(c => c.GuidGroup == toolboxViewModel.SelectedTemplateGroup.GuidGroup).ToList();
                    if (tempItems.Count > 0)
                    {
                        ItemListBox.ItemsSource = null;
                        ItemListBox.ItemsSource = tempItems;
                        ItemListBox.DisplayMemberPath = "Name";
                        toolboxViewModel.SelectedTemplateItem = null;
                        // The editors are detached before being blanked, so the resets do not
                        // reach a previously selected item through its bindings.
                        ItemNameTextbox.DataContext = null;
                        ItemCommentTextbox.DataContext = null;
                        // Resets the type box to the default that the other handlers also use when
                        // no item is selected.
                        ItemTypeComboBox.Text = "Polyline";//Set to default
                        SellPriceTextbox.DataContext = null;
                        ItemCostTextbox.DataContext = null;

                        toolboxViewModel.SelectedTemplateItem = null;
                        ItemNameTextbox.Text = "";
                        ItemCommentTextbox.Text = "";
                        SellPriceTextbox.Text = "";
                        ItemCostTextbox.Text = "";
                    }
                }
                else
                {
                    MessageBox.Show("Please enter a unique item name for each group!");
                }
            }
            else
            {
                MessageBox.Show("You need to select a group before adding items!");
            }
        }

        private void ItemListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This is null when the list is cleared or rebound, and the editors then lose their
            // data source.
            toolboxViewModel.SelectedTemplateItem = (TemplateItem)ItemListBox.SelectedItem;
            ItemNameTextbox.DataContext = toolboxViewModel.SelectedTemplateItem;
            ItemCommentTextbox.DataContext = toolboxViewModel.SelectedTemplateItem;

            if (toolboxViewModel.SelectedTemplateItem == null)
            {
                // With no item, the type box shows the default of "Polyline".
                ItemTypeComboBox.Text = "Polyline";
            }
            else
            {
                ItemTypeComboBox.Text = toolboxViewModel.SelectedTemplateItem.TypeObject;
            }

            SellPriceTextbox.DataContext = toolboxViewModel.SelectedTemplateItem;
            ItemCostTextbox.DataContext = toolboxViewModel.SelectedTemplateItem;

            if (toolboxViewModel != null)
            {
                if (toolboxViewModel.SelectedTemplateItem != null)
                {
                    // Parses the stored string back into a Color. For example, "#FFFF0000" becomes
                    // red, and the picker shows it.
                    ColorPicker.SelectedColor = (Color?)ColorConverter.ConvertFromString(toolboxViewModel.SelectedTemplateItem.Color);
                }
            }
        }

        private void ClearItemButton_Click(object sender, RoutedEventArgs e)
        {
            ItemNameTextbox.DataContext = null;
            ItemCommentTextbox.DataContext = null;
            ItemTypeComboBox.DataContext = null;
            ItemTypeComboBox.Text = "Polyline";
            SellPriceTextbox.DataContext = null;
            ItemCostTextbox.DataContext = null;
            toolboxViewModel.SelectedTemplateItem = null;
        }

        /// <summary>
        /// Writes the chosen type only when the dropdown closes, and only to a selected item.
        /// </summary>
        private void ItemTypeComboBox_DropDownClosed(object sender, EventArgs e)
        {
            if (toolboxViewModel != null)
            {
                if (toolboxViewModel.SelectedTemplateItem != null)
                {
                    // ItemListBox.SelectedItem and SelectedTemplateItem normally refer to the same
                    // object, because ItemListBox_SelectionChanged sets one from the other.
                    toolboxViewModel.SelectedTemplateItem.TypeObject = ItemTypeComboBox.Text;
                    ((TemplateItem)ItemListBox.SelectedItem).TypeObject = ItemTypeComboBox.Text;
                }
            }

        }

        private void RemoveItemButton_Click(object sender, RoutedEventArgs e)
        {
            // With no item selected, this Remove finds nothing. The editors are still detached and
            // reset.
            toolboxViewModel.TemplateItems.Remove(toolboxViewModel.SelectedTemplateItem);
            toolboxViewModel.SelectedTemplateItem = null;
            ItemNameTextbox.DataContext = null;
            ItemCommentTextbox.DataContext = null;
            ItemTypeComboBox.DataContext = null;
            ItemTypeComboBox.Text = "Polyline";
            SellPriceTextbox.DataContext = null;
            ItemCostTextbox.DataContext = null;

            if (toolboxViewModel.SelectedTemplateGroup != null)
            {
                //Gets all the items again
                //Used to select based on the group
                var tempItems = toolboxViewModel.TemplateItems.Where(c => c.GuidGroup == toolboxViewModel.SelectedTemplateGroup.GuidGroup).ToList();
                // Rebinds to a new snapshot so that the removed item leaves the list. A stale List
                // source would still show it.
                ItemListBox.ItemsSource = tempItems;
                ItemListBox.DisplayMemberPath = "Name";
            }
        }

        private void TemplateManageWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Runs on every close, so changes made in this window are saved when it closes.
            toolboxViewModel.SaveTemplates();
        }
    }
}
