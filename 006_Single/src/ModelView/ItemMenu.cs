/*
 * Menu entry that identifies its target by Modulo, SubModule and Page, and can carry an optional
 * LinkPage and LinkEntity. It tracks hover and Atalho state, with change notifications inherited
 * from ModelBase. Equality and hashing both rest on ToString, which uses only Modulo and
 * SubModule, so two entries that differ only in Page or links compare equal. ItemMenuGroup gathers
 * entries under a description.
 */
using CommunityToolkit.Mvvm.Input;
using Dominio.DTO;
using Dominio.Enumerations;
using System;
using System.Collections.Generic;
using System.Windows;
using Single.Extensions;

namespace Single.ModelView
{
    public class ItemMenu : ModelBase
    {
        public ItemMenu()
        {
            // The two commands only toggle IsMouseOver, so a view can bind mouse enter and mouse
            // leave to them.
            MouseEnterCommand = new RelayCommand(MouseEnter);
            MouseLeaveCommand = new RelayCommand(MouseLeave);
            IsEnabled = true;
        }

        public Modules? Modulo { get; set; }
        public SubModules? SubModule { get; set; }
        public Pages? Page { get; set; }
        /// <summary>
        /// TabItem's constructor copies LinkPage and LinkEntity and then sets both back to null on
        /// this item, so a link is consumed by the next tab built from it.
        /// </summary>
        public string LinkPage { get; set; }
        public EntityDTO LinkEntity { get; set; }
        /// <summary>
        /// A plain auto-property, so changes raise no notification, unlike Atalho and IsMouseOver.
        /// </summary>
        public bool IsEnabled { get; set; }
        bool atalho = false;
        public bool Atalho {
            get
            {
                return atalho;
            }
            set
            {
                atalho = value;
                RaisePropertyChanged();
            }
        }
        bool isMouseOver = false;
        public bool IsMouseOver { 
            get
            {
                return isMouseOver;
            }
            set
            {
                isMouseOver = value;
                RaisePropertyChanged();
            }
        }
        public RelayCommand MouseEnterCommand { get; set; }
        private void MouseEnter() => IsMouseOver = true;
        public RelayCommand MouseLeaveCommand { get; set; }
        private void MouseLeave() => IsMouseOver = false;

        public override string ToString()
        {
            // With both values null this yields " - ".
            return $"{Modulo} - {SubModule}";
        }

        public override bool Equals(object obj)
        {
            // Requires the exact same runtime type, so a subclass instance never equals a plain
            // ItemMenu.
            if (obj == null || GetType() != obj.GetType()) return false;
            var item = obj as ItemMenu;
            if (item == null) return false;
            return item.ToString() == this.ToString();
        }

        public override int GetHashCode()
        {
            // Kept consistent with Equals because both are derived from the same ToString text.
            return ToString().GetHashCode();
        }
    }

    public class ItemMenuGroup : ModelBase
    {
        public string Descricao { get; set; }
        public List<ItemMenu> Items { get; set; }
    }
}
