/*
 * Tab model built from an ItemMenu. It copies the menu's title, page and one-time link data, then
 * clears that link on the menu item. It also holds the hosting Frame and a pinned flag. Refresh
 * reloads the frame itself, while Reload asks the page's data context to reload, skipping the
 * dashboard.
 */
using Dominio.DTO;
using Dominio.Enumerations;
using System.ComponentModel;
using System.Windows.Controls;
using Single.Extensions;
using Single.Factory;
using Single.Interfaces;
using System.Windows;
using System.Runtime.CompilerServices;

namespace Single.ModelView
{
    public class TabItem : INotifyPropertyChanged
    {
        public TabItem(ItemMenu itemMenu)
        {
            // Title comes from the SubModule's description. A null item or a null SubModule gives
            // a null Title, which ToString turns into an empty string.
            Title = itemMenu?.SubModule?.GetDescriptionFromEnum();
            ItemMenu = itemMenu;
            Page = itemMenu?.Page;
            LinkPage = itemMenu?.LinkPage;
            LinkEntity = itemMenu?.LinkEntity;
            if (itemMenu != null)
            {
                // Clearing after copying means a later tab opened from the same menu item starts
                // without the link.
                itemMenu.LinkPage = null;
                itemMenu.LinkEntity = null;
            }

            // Goes through the setter, so a notification is raised. A null Page is passed through
            // unchanged.
            ImageSource = ItemMenuFactory.GetImageSourceFromPage(Page);
        }

        bool isPinned = false;
        public bool IsPinned { 
            get
            {
                return isPinned;
            }
            set
            {
                isPinned = value;
                RaisePropertyChanged();
            }
        }
        public string Title { get; set; }
        public int TabNumber { get; set; }
        public Frame Frame { get; set; }
        public ItemMenu ItemMenu { get; set; }

        public Pages? Page { get; set; }
        public string LinkPage { get; set; }
        public EntityDTO LinkEntity { get; set; }

        private string imageSource;
        public string ImageSource
        {
            get { return imageSource; }
            set
            {
                imageSource = value;
                RaisePropertyChanged();
            }
        }

        public void Refresh()
        {
            // Does nothing before a Frame has been assigned.
            Frame?.Refresh();
        }

        public void Reload()
        {
            // Tabs without a frame and Dashboard tabs are skipped. A null Page is compared as
            // default(Pages).
            if (Frame == null || Page.GetValueOrDefault() == Pages.Dashboard)
                return;

            (((Frame.Content as Page)?.DataContext) as IFramePage)?.Reload();
        }

        #region INotifyPropertyChanged
        /// <summary>
        /// The frame's content must be a Page whose DataContext implements IFramePage; otherwise
        /// nothing happens.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged([CallerMemberName] string name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        #endregion

        public override string ToString()
        {
            return Title??"";
        }
    }
}
