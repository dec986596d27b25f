/*
 * Downloads a gzip-compressed APK through a Refit client, unpacks it into the app's files
 * directory and reports the outcome. OnStartCommand posts an indeterminate progress notification
 * and starts Download. When Download finishes, a continuation broadcasts ACTION_UPGRADE with a
 * MESSAGE extra of end or error, replaces the notification and stops the service. Download hands
 * its details back through the Filepath and ErrorCode fields, which the continuation reads only
 * after the task completes.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using AndroidX.Core.App;
using Java.IO;

namespace ZenvaTix
{
    [Service(Enabled = true, Exported = true, Name = "pl.zaltaren.zenvatix.UpgradeService")]
    public class UpgradeService : Service
    {
        private static readonly string LogTag = typeof(UpgradeService).FullName;
        /// <summary>
        /// The progress and result notifications share this id, so the result notification replaces
        /// the progress one.
        /// </summary>
        public const int UPGRADE_NOTIFY = 200;
        public const string UPGRADE_NOTIFY_CHANNEL = "UPGRADE_NOTIFICATION_CHANNEL";
        /// <summary>
        /// Reset to empty at the start of each Download, then set to the target APK path before
        /// saving.
        /// </summary>
        private string Filepath;
        /// <summary>
        /// Holds an UpgradeErrorsConsts value when Download returns false. It is never reset, so it
        /// means something only after a false result.
        /// </summary>
        private int ErrorCode;

        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        public override void OnCreate()
        {
            base.OnCreate();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }

        [return: GeneratedEnum]
        public override StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId)
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                NotificationChannel notificationChannel = new NotificationChannel(UPGRADE_NOTIFY_CHANNEL, Napisy.Singleton.Get("update"), NotificationImportance.Low)
                {
                    Description = "Application update status"
                };
                NotificationManager notificationManager = NotificationManager.FromContext(this);
                notificationManager.CreateNotificationChannel(notificationChannel);
            }

            NotificationCompat.Builder notify = new NotificationCompat.Builder(this, UPGRADE_NOTIFY_CHANNEL)
                .SetContentTitle(Napisy.Singleton.Get("update"))
                .SetContentText(Napisy.Singleton.Get("update_description"))
                .SetSmallIcon(Android.Resource.Drawable.StatSysDownload)
                .SetProgress(0, 0, true);

            NotificationManagerCompat notificationManagerCompat = NotificationManagerCompat.From(this);
            notificationManagerCompat.Notify(UPGRADE_NOTIFY, notify.Build());

            // ContinueWith is given no scheduler, so this runs off the main thread. Reading
            // x.Result does not block because the task has already completed.
            Download().ContinueWith(x =>
            {
                // On success the same intent is broadcast now and also wrapped in a PendingIntent,
                // so tapping the notification broadcasts it again.
                Intent intentMessage = new Intent(UpgradeBroadcastReceiver.ACTION_UPGRADE);
                if (x.Result)
                {
                    intentMessage.PutExtra("MESSAGE", "end");
                    intentMessage.PutExtra("UPGRADE_FILEPATH", Filepath);
                    notify = new NotificationCompat.Builder(this, UPGRADE_NOTIFY_CHANNEL)
                        .SetContentTitle(Napisy.Singleton.Get("update"))
                        .SetContentText(Napisy.Singleton.Get("update_downloaded"))
                        .SetSmallIcon(Android.Resource.Drawable.StatSysDownloadDone)
                        .SetProgress(0, 0, false)
                        .SetContentIntent(PendingIntent.GetBroadcast(this.ApplicationContext, 0, intentMessage, PendingIntentFlags.Immutable));
                }
                else
                {
                    intentMessage.PutExtra("MESSAGE", "error");
                    intentMessage.PutExtra("ERROR_CODE", ErrorCode);
                    notify = new NotificationCompat.Builder(this, UPGRADE_NOTIFY_CHANNEL)
                        .SetContentTitle(Napisy.Singleton.Get("update"))
                        .SetContentText(Napisy.Singleton.Get("error_downloading_update"))
                        .SetSmallIcon(Android.Resource.Drawable.StatSysDownloadDone)
                        .SetProgress(0, 0, false)
                        .SetAutoCancel(true);
                }

                // The broadcast goes out before the notification is replaced and the service
                // stops. StopSelf does not remove the posted result notification.
                SendBroadcast(intentMessage);
                notificationManagerCompat.Notify(UPGRADE_NOTIFY, notify.Build());
                StopSelf();

            });

            // NotSticky means that if the process is killed mid-download, the system does not
            // restart the service, and no result broadcast is sent for that start.
            return StartCommandResult.NotSticky;
        }

        private async Task<bool> Download()
        {
            Filepath = string.Empty;
            IApiInterface apiInstance = Refit.RestService.For<IApiInterface>(Stale.Server);
            try
            {
                // The whole body is held in memory and then decompressed into a second buffer, so
                // peak memory is about the compressed size plus twice the uncompressed size.
                byte[] dataByte = await apiInstance.DownloadApp();

                if (dataByte == null)
                {
                    ErrorCode = (int)UpgradeErrorsConsts.EndpointError;
                    return false;
                }

                if (dataByte.Length == 0)
                {
                    ErrorCode = (int)UpgradeErrorsConsts.ApkZeroLength;
                    return false;
                }

                using (MemoryStream memory = new MemoryStream())
                {
                    using (MemoryStream memoryCompressed = new MemoryStream(dataByte))
                    {
                        // If the body is not gzip data, decompression throws. The general catch
                        // below reports that as EndpointError, not as a saving error.
                        using (GZipStream f = new GZipStream(memoryCompressed, CompressionMode.Decompress))
                        {
                            f.CopyTo(memory);
                        }
                    }

                    byte[] apkcode = memory.ToArray();
                    var directory = ApplicationContext.FilesDir.Path; // katalog prywatny aplikacji, udostępniany instalatorowi przez FileProvider
                    // With files directory D and package name P, the path becomes D/P.apk. An
                    // earlier file at that path is deleted before writing.
                    Filepath = System.IO.Path.Combine(directory, ApplicationContext.PackageName);
                    Filepath = Filepath.Replace('\\', '/');
                    Filepath += ".apk";
                    try
                    {
                        Java.IO.File file = new Java.IO.File(Filepath);

                        if (file.Exists())
                        {
                            file.Delete();
                        }

                        // Close runs in finally, so the stream is released even if Write throws. A
                        // delete or write failure is reported as ErrorWhileSavingFile.
                        FileOutputStream fos = new FileOutputStream(Filepath);
                        try
                        {
                            fos.Write(apkcode);
                        }
                        finally
                        {
                            fos.Close();
                        }
                    }
                    catch (Exception ex01)
                    {
                        Log.Error(LogTag, ex01.Message);
                        ErrorCode = (int)UpgradeErrorsConsts.ErrorWhileSavingFile;
                        return false;
                    }
                }
            }
            catch (Refit.ApiException ex)
            {
                ErrorCode = (int)UpgradeErrorsConsts.EndpointError;
                Log.Error(LogTag, ex.Message);
                return false;
            }
            catch (Exception ex)
            {
                ErrorCode = (int)UpgradeErrorsConsts.EndpointError;
                Log.Error(LogTag, ex.Message);
                return false;
            }
            return true;
        }
    }
}
