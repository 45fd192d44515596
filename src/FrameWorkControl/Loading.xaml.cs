/*
 * Shows and hides one busy overlay window laid over a host window. The two ShowLoading overloads
 * differ only in how they find the host: from a UserControl's Window ancestor or from a Window
 * passed in. The static field holds the current overlay from ShowLoading until HideLoading closes
 * it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
namespace DrugSupervise.FrameWorkControl
{
    /// <summary>
    /// Loading加载窗口
    /// </summary>
    public partial class Loading : Window
    {
        /// <summary>
        /// Tracks only the most recently shown overlay; HideLoading closes that one.
        /// </summary>
        static Loading loading;


        public Loading()
        {
            InitializeComponent();
            // Keeps the overlay from adding its own taskbar button.
            this.ShowInTaskbar = false;
        }


        /// <summary>
        /// 显示加载界面
        /// </summary>
        /// <param name="usercontrol"></param>
        public static void ShowLoading(UserControl usercontrol, string loadingText = "加载中...")
        {
            loading = new Loading();
            Window window = ControlManager.GetParentControl<Window>(usercontrol);
            // Without a host the overlay opens unowned at its default position and size.
            if (window != null)
            {
                // Setting Owner keeps the overlay above the host and minimizes it together with
                // the host.
                loading.Owner = window;

                if (window.WindowState == WindowState.Maximized)
                {
                    loading.WindowState = WindowState.Maximized;
                }
                else
                {
                    // A host that is not maximized has its position and size copied so the overlay
                    // covers it exactly.
                    loading.Left = window.Left;
                    loading.Top = window.Top;
                    loading.Width = window.Width;
                    loading.Height = window.Height;
                }
            }
            loading.lblLoadingText.Content = loadingText;
            loading.Show();
        }

        /// <summary>
        /// 显示windows窗体的加载
        /// </summary>
        /// <param name="window">窗体</param>
        /// <param name="loadingText">提示语</param>
        public static void ShowLoading(Window window, string loadingText = "加载中...")
        {
            loading = new Loading();

            if (window != null)
            {
                loading.Owner = window;

                if (window.WindowState == WindowState.Maximized)
                {
                    loading.WindowState = WindowState.Maximized;
                }
                else
                {
                    loading.Left = window.Left;
                    loading.Top = window.Top;
                    loading.Width = window.Width;
                    loading.Height = window.Height;
                }
            }
            loading.lblLoadingText.Content = loadingText;
            loading.Show();
        }

        /// <summary>
        /// 隐藏加载
        /// </summary>
        /// <param name="usercontrol"></param>
        public static void HideLoading(UserControl usercontrol)
        {
            // The argument is not used; both overloads close whatever overlay is current, and
            // calling with none showing does nothing.
            if (loading != null)
            {
                loading.Close();
                loading = null;
            }
        }

        public static void HideLoading(Window window)
        {
            if (loading != null)
            {
                loading.Close();
                loading = null;
            }
        }
    }
}
