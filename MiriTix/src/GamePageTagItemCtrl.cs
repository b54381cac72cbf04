/*
 * A plain button subclass whose only change is that WPF styles it by its own type key.
 */
using System.Windows;
using System.Windows.Controls;

namespace MiriTix
{
    public class GamePageTagItemCtrl : Button
    {
        static GamePageTagItemCtrl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(GamePageTagItemCtrl), new FrameworkPropertyMetadata(typeof(GamePageTagItemCtrl)));
        }
    }
}
