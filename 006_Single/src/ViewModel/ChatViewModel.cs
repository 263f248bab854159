/*
 * Chat screen view model that asks the API chat controller for the contact list when loaded.
 */
using Single.Services;

namespace Single.ViewModel
{
    public class ChatViewModel : ViewModelBase
    {
        public ChatViewModel(ISessionService session) : base(session)
        { }

        protected override async void Loaded()
        {
            await ApiClient.ApiHandler.ChatController().GetContacts();
        }
    }
}
