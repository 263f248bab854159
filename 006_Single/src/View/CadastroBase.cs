/*
 * Base page for editing forms of an EntityDTO type. Cancel sends a go-back message; Save runs the
 * view model's Save and, in dialog mode, closes the dialog once an entity comes back.
 */
using CommunityToolkit.Mvvm.Messaging;
using Dominio.DTO;
using Single.Factory;
using Single.Messages;
using Single.ViewModel;
using System;
using System.Windows.Controls;

namespace Single.View
{
    public class CadastroBase<T> : Page where T : EntityDTO, new()
    {
        /// <summary>
        /// Must be set before SetDataContext, since it picks the view model and decides whether
        /// saving closes a dialog.
        /// </summary>
        protected bool _dialog;
        private bool _isActive;

        public T Entity { get; set; }

        public CadastroBase()
        {
        }

        protected virtual void Cancelar_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            WeakReferenceMessenger.Default.Send(new GoBackMsg());
        }

        protected virtual async void Save_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Ignores clicks while a save is still awaited.
            if (_isActive) return;

            _isActive = true;
            try
            {
                Entity = await (DataContext as CadastroBaseViewModel<T>).Save();

                // A null result leaves the dialog open.
                if (_dialog && Entity != null) WeakReferenceMessenger.Default.Send(new CloseDialogMsg(GetType()));
            }
            catch (Exception ex)
            {
                _isActive = false;
                Helper.DialogHelper.MessageBox(ex.Message);
            }
            finally
            {
                _isActive = false;
            }
        }

        protected void SetDataContext()
        {
            DataContext = PageFactory.GetViewModel<T>(_dialog);
        }
    }
}
