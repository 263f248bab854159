/*
 * Message object carrying one settable Thickness value, the margin passed at construction.
 */
using System.Windows;

namespace Single
{
    public class MarginTitleBarTextMsg
    {
        public MarginTitleBarTextMsg(Thickness margin)
        {
            Margin = margin;
        }

        public Thickness Margin { get; set; }
    }
}
