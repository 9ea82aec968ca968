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
        private ToolboxViewModel mainWindow;
        private ObservableCollection<TemplateGroup> templateGroups;
        private ObservableCollection<TemplateItem> templateItems;

        public TemplateWindow()
        {
            InitializeComponent();

            mainWindow = new ToolboxViewModel();
            mainWindow.ImportTemplates();
            GroupNameTextbox.Text = "";
            GroupDescriptionTextbox.Text = "";
            templateGroups = mainWindow.TemplateGroups;
            templateItems = mainWindow.TemplateItems;
            GroupListBox.ItemsSource = mainWindow.TemplateGroups;
            GroupListBox.DisplayMemberPath = "NameGroup";
            mainWindow.SelectedTemplateItem = null;
            mainWindow.SelectedTemplateGroup = null;
        }

        private void ColorPicker_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<Color?> e)
        {
            if (mainWindow != null)
            {
                if (mainWindow.SelectedTemplateItem != null)
                {
                    mainWindow.SelectedTemplateItem.Color = ColorPicker.SelectedColor.ToString();
                }
            }
        }

        private void GroupListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Debug.WriteLine( ( (TemplateGroup)GroupListBox.SelectedItem )?.GuidGroup);
            mainWindow.SelectedTemplateGroup = (TemplateGroup)GroupListBox.SelectedItem;
            mainWindow.SelectedTemplateItem = null;
            ItemListBox.ItemsSource = null;

            GroupNameTextbox.DataContext = mainWindow.SelectedTemplateGroup;
            GroupDescriptionTextbox.DataContext = mainWindow.SelectedTemplateGroup;

            if (mainWindow.TemplateItems != null)
            {
                if (mainWindow.SelectedTemplateGroup != null)
                {
                    var tempItems = mainWindow.TemplateItems.Where(c => c.GuidGroup == mainWindow.SelectedTemplateGroup.GuidGroup).ToList();
                    if (tempItems.Count > 0)
                    {
                        ItemListBox.ItemsSource = null;
                        ItemListBox.ItemsSource = tempItems;
                        ItemListBox.DisplayMemberPath = "Name";
                    }
                    else
                    {
                        ItemListBox.ItemsSource = null;
                        mainWindow.SelectedTemplateItem = null;
                    }
                }
            }

            if (mainWindow.SelectedTemplateGroup != null)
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
            mainWindow.SelectedTemplateItem = null;

            if (templateGroups.Where(c => c.NameGroup == GroupNameTextbox.Text).Count() == 0 && GroupNameTextbox.Text != "")
            {
                TemplateGroup tempGroup = new TemplateGroup();
                tempGroup.GuidGroup = Guid.NewGuid().ToString();
                tempGroup.DescriptionGroup = GroupDescriptionTextbox.Text;
                tempGroup.NameGroup = GroupNameTextbox.Text;

                templateGroups.Add(tempGroup);
                mainWindow.SelectedTemplateGroup = tempGroup;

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
            GroupNameTextbox.DataContext = null;
            GroupDescriptionTextbox.DataContext = null;
            mainWindow.SelectedTemplateGroup = null;

            GroupNameTextbox.Text = "";
            GroupDescriptionTextbox.Text = "";
        }

        private void RemoveGroupButton_Click(object sender, RoutedEventArgs e)
        {
            GroupNameTextbox.DataContext = null;
            GroupDescriptionTextbox.DataContext = null;
            mainWindow.SelectedTemplateItem = null;
            ItemListBox.ItemsSource = null;


            //Gets all the items again
            //Used to select and delete based on the active group
            if (mainWindow.SelectedTemplateGroup != null)
            {
                var tempItems = mainWindow.TemplateItems.Where(c => c.GuidGroup == mainWindow.SelectedTemplateGroup.GuidGroup).ToList();
                if( tempItems.Count > 0)
                {
                    foreach ( var item in tempItems)
                    {
                        mainWindow.TemplateItems.Remove(item);
                    }
                }
            }

            templateGroups.Remove(mainWindow.SelectedTemplateGroup);

            mainWindow.SelectedTemplateGroup = null;
            GroupNameTextbox.Text = "";
            GroupDescriptionTextbox.Text = "";
        }

        private void AddItemButton_Click(object sender, RoutedEventArgs e)
        {
            if (mainWindow.SelectedTemplateGroup != null)
            {
                //Gets all the items again
                //Used to compare and make sure names aren't duplicated in group
                var tempItems = mainWindow.TemplateItems.Where(c => c.GuidGroup == mainWindow.SelectedTemplateGroup.GuidGroup).ToList();

                if (tempItems.Where(c => c.Name == ItemNameTextbox.Text).Count() == 0)
                {
                    TemplateItem tempItem = new TemplateItem();
                    tempItem.Name = ItemNameTextbox.Text;
                    tempItem.Comment = ItemCommentTextbox.Text;
                    tempItem.Color = ColorPicker.SelectedColor.ToString();
                    tempItem.TypeObject = ItemTypeComboBox.Text;

                    float tempValue;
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

                    tempItem.GuidGroup = mainWindow.SelectedTemplateGroup.GuidGroup; //REQUIRED TO COMPARE IN THE GROUP

                    mainWindow.TemplateItems.Add(tempItem);

                    //Gets all the items again
                    //Used to select based on the group
                    tempItems = mainWindow.TemplateItems.Where(c => c.GuidGroup == mainWindow.SelectedTemplateGroup.GuidGroup).ToList();
                    if (tempItems.Count > 0)
                    {
                        ItemListBox.ItemsSource = null;
                        ItemListBox.ItemsSource = tempItems;
                        ItemListBox.DisplayMemberPath = "Name";
                        mainWindow.SelectedTemplateItem = null;
                        ItemNameTextbox.DataContext = null;
                        ItemCommentTextbox.DataContext = null;
                        ItemTypeComboBox.Text = "Polyline";//Set to default
                        SellPriceTextbox.DataContext = null;
                        ItemCostTextbox.DataContext = null;

                        mainWindow.SelectedTemplateItem = null;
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
            mainWindow.SelectedTemplateItem = (TemplateItem)ItemListBox.SelectedItem;
            ItemNameTextbox.DataContext = mainWindow.SelectedTemplateItem;
            ItemCommentTextbox.DataContext = mainWindow.SelectedTemplateItem;

            if (mainWindow.SelectedTemplateItem == null)
            {
                ItemTypeComboBox.Text = "Polyline";
            }
            else
            {
                ItemTypeComboBox.Text = mainWindow.SelectedTemplateItem.TypeObject;
            }

            SellPriceTextbox.DataContext = mainWindow.SelectedTemplateItem;
            ItemCostTextbox.DataContext = mainWindow.SelectedTemplateItem;

            if (mainWindow != null)
            {
                if (mainWindow.SelectedTemplateItem != null)
                {
                    ColorPicker.SelectedColor = (Color?)ColorConverter.ConvertFromString(mainWindow.SelectedTemplateItem.Color);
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
            mainWindow.SelectedTemplateItem = null;
        }

        private void ItemTypeComboBox_DropDownClosed(object sender, EventArgs e)
        {
            if (mainWindow != null)
            {
                if (mainWindow.SelectedTemplateItem != null)
                {
                    mainWindow.SelectedTemplateItem.TypeObject = ItemTypeComboBox.Text.ToString();
                    ((TemplateItem)ItemListBox.SelectedItem).TypeObject = ItemTypeComboBox.Text.ToString();
                }
            }

        }

        private void RemoveItemButton_Click(object sender, RoutedEventArgs e)
        {
            mainWindow.TemplateItems.Remove(mainWindow.SelectedTemplateItem);
            mainWindow.SelectedTemplateItem = null;
            ItemNameTextbox.DataContext = null;
            ItemCommentTextbox.DataContext = null;
            ItemTypeComboBox.DataContext = null;
            ItemTypeComboBox.Text = "Polyline";
            SellPriceTextbox.DataContext = null;
            ItemCostTextbox.DataContext = null;

            if (mainWindow.SelectedTemplateGroup != null)
            {
                //Gets all the items again
                //Used to select based on the group
                var tempItems = mainWindow.TemplateItems.Where(c => c.GuidGroup == mainWindow.SelectedTemplateGroup.GuidGroup).ToList();
                ItemListBox.ItemsSource = tempItems;
                ItemListBox.DisplayMemberPath = "Name";
            }
        }

        private void TemplateManageWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            mainWindow.SaveTemplates();
        }
    }
}
