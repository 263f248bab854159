using CommunityToolkit.Mvvm.Messaging;
using Dominio.Results;
using Single.Messages;
using Single.ViewModel;

namespace Single.Extensions
{
    /// <summary>
    /// The ways the screens check a result: true on success, otherwise the error is notified.
    /// </summary>
    public static class ResultExtensions
    {
        public static bool ProccessResult<T>(this Result<T> result, ViewModelBase viewModel) => viewModel.ProccessResult(result);

        public static bool ProccessResult<T>(ViewModelBase viewModel, Result<T> result) => viewModel.ProccessResult(result);

        /// <summary>
        /// Without a view model the error goes straight to the notification area: the given message
        /// with the error as detail, or the error itself.
        /// </summary>
        public static bool ProccessResult<T>(this Result<T> result, string? message = null)
        {
            if (result?.IsSuccess == true) return true;

            var error = result?.Error?.ToString() ?? "Erro desconhecido";
            WeakReferenceMessenger.Default.Send(string.IsNullOrWhiteSpace(message)
                ? new NotificationMsg(error, NotificationMsg.NotificationType.Error)
                : new NotificationMsg(message, NotificationMsg.NotificationType.Error, error));
            return false;
        }
    }
}
