/*
 * Startup handler stamps the start time, shows the login dialog modally, queries notices only when
 * the dialog returns true, then shuts the application down whatever the dialog result.
 */
using System;
using System.Windows;

namespace DrugSupervise
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            Setting.StatisticsLoginTime.start_time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            if (new Login().ShowDialog() == true)
            {
                new Service.AutoUpload1().QueryNoticeInfo(true);
            }
            Shutdown();
        }
    }
}
