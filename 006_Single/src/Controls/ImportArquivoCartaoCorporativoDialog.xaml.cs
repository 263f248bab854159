/*
 * Dialog window sized to 80% of the screen's height and 55% of its width. It closes with
 * DialogResult true whenever a CloseSearhDialogMsg is sent through the default weak-reference
 * messenger.
 */
using ApiClient.Controllers;
using CommunityToolkit.Mvvm.Messaging;
using CsvHelper;
using CsvHelper.Configuration;
using Dominio.DTO;
using Dominio.Info;
using ExcelDataReader;
using Microsoft.Win32;
using Single.Interfaces;
using Single.Messages;
using System;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Forms;

namespace Single.Controls
{
    public partial class ImportArquivoCartaoCorporativoDialog : Window
    {
        public ImportArquivoCartaoCorporativoDialog()
        {
            // Registration happens in the constructor, so every open instance reacts to any such
            // message. Callers use UnregisterMessages to stop this.
            WeakReferenceMessenger.Default.Register<CloseSearhDialogMsg>(this, (r, m) =>
            {
                this.DialogResult = true;
            });
            InitializeComponent();
            var height = SystemParameters.PrimaryScreenHeight;
            var width = SystemParameters.PrimaryScreenWidth;
            this.Height = height * 0.8;
            this.Width = width * 0.55;
        }


        /// <summary>
        /// Removes every messenger registration this window holds, including the close handler.
        /// </summary>
        public void UnregisterMessages()
        {
            WeakReferenceMessenger.Default.UnregisterAll(this);
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
