using Microsoft.Extensions.Logging;
using Single.View;
using Velopack;

namespace Single.Helper
{
    /// <summary>
    /// Updates the installed application through Velopack. The release source (a URL or folder) is
    /// the UpdateUrl setting of settings.json (LocalFileHelper); without it, or when the program
    /// was not installed by Velopack, no update is looked for. UpdateWindow shows the download.
    /// </summary>
    public static class UpdateHelper
    {
        /// <summary>
        /// Installs an available update at startup, before the login. Failures are logged and the
        /// current version keeps running.
        /// </summary>
        public static async Task UpdateApp(ILogger<App>? logger)
        {
            try
            {
                await Update(false);
            }
            catch (Exception ex)
            {
                logger?.LogError(ex, "Falha ao atualizar a aplicação");
            }
        }

        /// <summary>
        /// The installed version, or the assembly version when not installed by Velopack.
        /// </summary>
        public static string GetVersion()
        {
            try
            {
                var version = CreateManager()?.CurrentVersion?.ToString();
                if (!string.IsNullOrWhiteSpace(version))
                    return version;
            }
            catch (Exception)
            {
            }

            return typeof(UpdateHelper).Assembly.GetName().Version?.ToString() ?? string.Empty;
        }

        /// <summary>
        /// Asked for by the user: asks before installing and says when there is nothing new.
        /// </summary>
        public static async Task CheckUpdates()
        {
            try
            {
                if (!await Update(true))
                    DialogHelper.MessageBox("Nenhuma atualização disponível");
            }
            catch (Exception ex)
            {
                DialogHelper.MessageBox($"Não foi possível verificar as atualizações: {ex.Message}");
            }
        }

        private static UpdateManager? CreateManager()
        {
            var source = LocalFileHelper.LoadSettings()?.UpdateUrl;
            if (string.IsNullOrWhiteSpace(source))
                return null;

            var manager = new UpdateManager(source);
            return manager.IsInstalled ? manager : null;
        }

        /// <summary>
        /// False when there is no update to offer. An accepted update is downloaded while the
        /// window shows its progress, then applied and the program restarted.
        /// </summary>
        private static async Task<bool> Update(bool ask)
        {
            var manager = CreateManager();
            if (manager == null)
                return false;

            var update = await manager.CheckForUpdatesAsync();
            if (update == null)
                return false;

            if (ask && !DialogHelper.YesOrNo($"A versão {update.TargetFullRelease.Version} está disponível. Deseja atualizar agora?"))
                return true;

            var window = new UpdateWindow();
            window.SetRelease(update.TargetFullRelease);
            window.Show();

            try
            {
                await manager.DownloadUpdatesAsync(update, progress => window.Dispatcher.Invoke(() => window.Progress(progress)));
            }
            finally
            {
                // Closed whether the download succeeds or fails, so the login does not open under it;
                // at startup it is the only window, and closing it must not end the program.
                var mode = System.Windows.Application.Current.ShutdownMode;
                System.Windows.Application.Current.ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown;
                window.Close();
                System.Windows.Application.Current.ShutdownMode = mode;
            }
            manager.ApplyUpdatesAndRestart(update.TargetFullRelease);
            return true;
        }
    }
}
