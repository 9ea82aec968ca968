/*
 * Shows the caller's page list for choosing pages, with each page's IsSelected starting from its
 * IsOpened flag. The dialog binds to itself and edits the items in place, so after OK the caller
 * reads IsSelected from the same collection.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using EasyPdfTakeoff.Models;
using EasyPdfTakeoff.ViewModels;

namespace EasyPdfTakeoff.Views;

public partial class SelectPagesDialog : Window
{
    public ObservableCollection<PageNavigationItem> PlanCollection
    {
        get; set;
    }

    public SelectPagesDialog(ObservableCollection<PageNavigationItem> planCollection)
    {
        InitializeComponent();
        planCollection.ToList().ForEach(page => page.IsSelected = page.IsOpened);
        PlanCollection = planCollection;
        DataContext = this;

    }
    private void OkButtonClick(object sender, RoutedEventArgs e)
    {
        DialogResult = true;
    }

    private void CancelButtonClick(object sender, RoutedEventArgs e)
    {
        DialogResult = false;
        Close();
    }
}
