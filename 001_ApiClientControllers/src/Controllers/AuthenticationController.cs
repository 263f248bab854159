using Dominio.DTO;
using Dominio.Info;
using Dominio.Results;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace ApiClient.Controllers
{
    public class AuthenticationController : ControllerBase<AuthenticationDTO>
    {
        public AuthenticationController(SingleHttpClient client, ILogger logger) : base(client, logger) { }

        /// <summary>Signs in; on success the token is kept by the client and sent with every later request.</summary>
        public async Task<Result<string>> Authenticate(AuthenticationDTO authentication, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
        {
            var result = await PostAsync<string>("authenticate", authentication, path, method, lineNumber);
            if (result.IsSuccess)
                _client.Token = result.Value;
            return result;
        }

        /// <summary>Checks the password-reset code sent to the user; the Value is the token for UpdatePassword.</summary>
        public Task<Result<string>> ConfirmCode(string user, string code, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<string>("confirmcode", new { User = user, Code = code }, path, method, lineNumber);

        /// <summary>The user with this login, with its companies and settings.</summary>
        public Task<Result<UsuarioDTO>> GetUsuario(string login, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => GetAsync<UsuarioDTO>($"usuario/{Uri.EscapeDataString(login)}", path, method, lineNumber);

        /// <summary>Sends a password-reset code to the user's e-mail; the Value is that e-mail, partly hidden.</summary>
        public Task<Result<string>> SendCode(string user, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<string>("sendcode", new { User = user }, path, method, lineNumber);

        /// <summary>Sets the new password, authorised by the token from ConfirmCode.</summary>
        public Task<Result<bool>> UpdatePassword(NewPasswordInfo info, [CallerFilePath] string path = "", [CallerMemberName] string method = "", [CallerLineNumber] int lineNumber = 0)
            => PostAsync<bool>("updatepassword", info, path, method, lineNumber);
    }
}
