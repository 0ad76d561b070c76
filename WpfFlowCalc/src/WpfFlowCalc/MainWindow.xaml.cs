using System.Windows;
using Microsoft.Win32;
using WpfFlowCalc.Properties;
using WpfFlowCalc.ViewModels;

namespace WpfFlowCalc
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml. The file dialogs and the registration OK live here;
    /// everything else runs through the view model's commands.
    /// </summary>
    public partial class MainWindow : Window
    {
        private const string FileFilter = "Flow calculation (*.xml)|*.xml";

        private readonly FlowCalculationViewModel viewModel = new FlowCalculationViewModel();

        public MainWindow()
        {
            InitializeComponent();
            DataContext = viewModel;
        }

        private void Open_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog() { FileName = Settings.Default.FileLocation, Filter = FileFilter };
            if (dialog.ShowDialog(this) == true)
            {
                viewModel.OpenConfiguration(dialog.FileName);
            }
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // With no current file, Save asks for a name as Save As does.
            if (viewModel.FlowCalculation.Filename == null)
            {
                SaveAs_Click(sender, e);
            }
            else
            {
                viewModel.SaveConfiguration(viewModel.FlowCalculation.Filename);
            }
        }

        private void SaveAs_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new SaveFileDialog() { FileName = Settings.Default.FileLocation, Filter = FileFilter };
            if (dialog.ShowDialog(this) == true)
            {
                viewModel.SaveConfigurationAs(dialog.FileName);
            }
        }

        private void RegisterOK_Click(object sender, RoutedEventArgs e)
        {
            viewModel.FlowCalculation.CompanyName = CompanyNameBox.Text;
            Settings.Default.Save();
        }
    }
}
