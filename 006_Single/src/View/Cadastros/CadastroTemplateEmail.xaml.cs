using System.Windows;
using System.Windows.Controls;
using Dominio.DTO;
using Microsoft.Web.WebView2.Wpf;
using Single.Controls;
using Single.ViewModel;
using System;

namespace Single.View.Cadastros
{
    public partial class CadastroTemplateEmail : CadastroBase<TemplateEmailDTO>
    {
        /// <summary>
        /// Both constructors hook Loaded (through the dialog one), so the editor is filled from the
        /// view model's Html in the page and in the dialog alike.
        /// </summary>
        public CadastroTemplateEmail() : this(false)
        {
        }

        private void CadastroTemplateEmail_Loaded(object sender, RoutedEventArgs e)
        {
            // The editor text is set by hand and not bound, so it is copied in on load and again
            // whenever the record changes (Anterior, Próximo, Novo), which refreshes every binding.
            avalonTxt.Text = (DataContext as CadastroTemplateEmailViewModel).Html;
        }

        public CadastroTemplateEmail(bool dialog)
        {
            InitializeComponent();
            _dialog = dialog;
            if (_dialog)
            {
                btnVoltar.Visibility = Visibility.Collapsed;
                btnAbrir.Visibility = Visibility.Visible;
            }
            SetDataContext();
            this.Loaded += CadastroTemplateEmail_Loaded;
            (DataContext as CadastroTemplateEmailViewModel).PropertyChanged += (s, e) =>
            {
                if (string.IsNullOrEmpty(e.PropertyName)) CadastroTemplateEmail_Loaded(s, null);
            };
        }

        /// <summary>
        /// Toggles between source and design view; only the switch into design refreshes the
        /// preview.
        /// </summary>
        private async void ChangeDesign_Click(object sender, RoutedEventArgs e)
        {
            (this.DataContext as CadastroTemplateEmailViewModel).IsDesign = !(this.DataContext as CadastroTemplateEmailViewModel).IsDesign;
            if ((this.DataContext as CadastroTemplateEmailViewModel).IsDesign)
            {
                // WebView2 must have its core ready before NavigateToString can be called.
                await webView.EnsureCoreWebView2Async();
                string txt = avalonTxt.Text;
                // Blank text is not sent to the preview, which keeps showing its earlier content.
                if (!string.IsNullOrWhiteSpace(txt)) webView.NavigateToString(txt);
            }
        }

        /// <summary>
        /// The editor text is copied back to the view model before the base save, since nothing
        /// else carries it over.
        /// </summary>
        protected override void Save_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as CadastroTemplateEmailViewModel).Html = avalonTxt.Text;
            base.Save_Click(sender, e);
        }
    }
}
