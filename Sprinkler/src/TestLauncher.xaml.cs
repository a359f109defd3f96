/*
 * A developer launch window where each button opens one of the program's other windows or starts a
 * separate executable; ShowDialog calls block until the opened window closes, Show calls return at
 * once, and the handlers share no state.
 */
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Reflection;


namespace Sprinkler
{
    /// <summary>
    /// TestLauncher.xaml の相互作用ロジック
    /// </summary>
    public partial class TestLauncher : Window
    {
        /// <summary>
        /// Loads the markup-defined layout, so the buttons these handlers serve exist only after
        /// this call.
        /// </summary>
        public TestLauncher()
        {
            InitializeComponent();
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            SettingCnt wnd = new SettingCnt();//検査者情報入力
            // Blocks this launcher until the settings window is closed.
            wnd.ShowDialog();
        }

        private void button2_Click(object sender, RoutedEventArgs e)
        {
            UnitRegist wnd = new UnitRegist();//個別検査
            // Show returns immediately, so the launcher stays usable and several of these windows
            // can be open together.
            wnd.Show();
        }

        private void button3_Click(object sender, RoutedEventArgs e)
        {
            GraphWindow wnd = new GraphWindow();//グラフ窓②
            wnd.ShowDialog();
        }

        private void button4_Click(object sender, RoutedEventArgs e)
        {
        }

        private void button5_Click(object sender, RoutedEventArgs e)
        {
            ColorSettingWindow wnd = new ColorSettingWindow();
            wnd.ShowDialog();
        }

        private void button6_Click(object sender, RoutedEventArgs e)
        {
        }

        private void button7_Click(object sender, RoutedEventArgs e)
        {
            DetailSettings wnd = new DetailSettings();
            wnd.Show();
        }

        private void button8_Click(object sender, RoutedEventArgs e)
        {
        }

        private void button9_Click(object sender, RoutedEventArgs e)
        {
            SetSprinklerSettingWindow wnd = new SetSprinklerSettingWindow(null);
            wnd.ShowDialog();
        }

        private void WizardButton_Click(object sender, RoutedEventArgs e)
        {
            RegistWizard wnd = new RegistWizard();
            wnd.ShowDialog();
        }

        private void AutoStartTest_Click(object sender, RoutedEventArgs e)
        {
            string sAsmFullPath;
            // The folder comes from the executing assembly's first module file, not the working
            // directory, so a module in folder D yields D\TdTask.exe.
            sAsmFullPath =
            System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);

            sAsmFullPath += "\\TdTask.exe";

            // Starts the program without waiting for it; if the file is absent, Process.Start
            // throws.
            System.Diagnostics.Process.Start(sAsmFullPath);
        }

        private void button3_Click_1(object sender, RoutedEventArgs e)
        {
            PrintPreview wnd = new PrintPreview();
            wnd.ShowDialog();
        }

        private void button4_Click_1(object sender, RoutedEventArgs e)
        {
            InitWizard wnd = new InitWizard();
            wnd.ShowDialog();
        }

        private void button5_Click_1(object sender, RoutedEventArgs e)
        {
            // Opens the same graph window as button3_Click.
            GraphWindow wnd = new GraphWindow();//グラフ窓②
            wnd.ShowDialog();
        }

        private void button6_Click_1(object sender, RoutedEventArgs e)
        {
            Window1 wnd = new Window1();
            wnd.ShowDialog();
        }

      
    }
}
