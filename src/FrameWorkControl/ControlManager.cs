/*
 * Walks up the WPF visual tree one parent at a time and returns the nearest ancestor of type T, or
 * null once the root is passed without a match; the starting control itself is never tested.
 */
using System.Windows;
using System.Windows.Media;

namespace DrugSupervise.FrameWorkControl
{
    /// <summary>
    /// 控件辅助方法
    /// </summary>
    public class ControlManager
    {
        /// <summary>
        /// 沿可视树向上找到第一个T类型的父控件，没有时返回null
        /// </summary>
        public static T GetParentControl<T>(DependencyObject control) where T : DependencyObject
        {
            DependencyObject parent = VisualTreeHelper.GetParent(control);
            while (parent != null && !(parent is T))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }
            return parent as T;
        }
    }
}
