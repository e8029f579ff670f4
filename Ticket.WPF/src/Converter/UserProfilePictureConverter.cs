/*
 * Resolves a User, a user name or raw image bytes to a frozen BitmapImage. When the resolved user
 * has no Image yet, a background task fetches it from ServerConnection and writes it to user.Image
 * on the UI dispatcher, falling back to the default picture on a ServerException.
 * GetDefaultPicture reads the bundled person.png once and keeps its bytes in a static field.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using Ticket.WPF.Connection;
using Ticket.WPF.Data;

namespace Ticket.WPF.Converter
{
    /// <summary>
    /// Konvertiert einen Benutzer, Benutzernamen oder seine Bilddaten in das zugehörige Profilbild.
    /// </summary>
    class UserProfilePictureConverter : IValueConverter
    {
        /// <summary>
        /// Cached bytes of the bundled default image; null until GetDefaultPicture first runs.
        /// </summary>
        private static byte[] defaultPic;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return global::System.Windows.Data.Binding.DoNothing;

            // Byte arrays and other types give no user; an unknown name also gives null through
            // FirstOrDefault.
            User user = value switch
            {
                User u => u,
                string name => App.General.Users.FirstOrDefault(x => x.Name == name),
                _ => null
            };
            // Bytes passed directly take precedence over the user's stored image.
            byte[] picture = value as byte[] ?? user?.Image;

            // Reached with a user or with bytes; an empty array skips decoding and falls through
            // to DoNothing.
            if (user != null || picture != null)
            {
                // Bild nachladen
                if (picture == null)
                {
                    // Fire-and-forget: this call returns DoNothing at once, and each conversion
                    // that finds no image starts its own request.
                    _ = Task.Run(async () =>
                    {
                        try
                        {
                            var img = await ServerConnection.GetProfilePicture(user.ID, default);

                            // The Image assignment goes through the UI dispatcher because the task
                            // runs on a pool thread.
                            System.Windows.Application.Current.Dispatcher.Invoke(() => user.Image = img);
                        }
                        catch (LORVAREL.Core.Exceptions.ServerException)
                        {
                            var img = GetDefaultPicture();
                            System.Windows.Application.Current.Dispatcher.Invoke(() => user.Image = img);
                        }
                    });
                }
                // Bild vorhanden
                else if (picture.Length > 0)
                {
                    using MemoryStream stream = new MemoryStream(picture);

                    BitmapImage image = new BitmapImage();
                    image.BeginInit();
                    image.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;
                    // OnLoad reads the whole stream during EndInit, so disposing the stream at the
                    // end of the scope does not affect the bitmap; Freeze lets it be used from
                    // other threads.
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.UriSource = null;
                    image.StreamSource = stream;
                    image.EndInit();
                    image.Freeze();
                    return image;
                }

                // Nichts (Platzhalter wird verwendet)
                return global::System.Windows.Data.Binding.DoNothing;
            }
            return global::System.Windows.Data.Binding.DoNothing;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return global::System.Windows.Data.Binding.DoNothing;
        }

        public static byte[] GetDefaultPicture()
        {
            if (defaultPic == null)
            {
                string path = @"pack://application:,,,/Ticket;component/Assets/person.png";
                var resource = System.Windows.Application.GetResourceStream(new Uri(path));
                using var ms = new MemoryStream();
                resource.Stream.CopyTo(ms);
                defaultPic = ms.ToArray();
            }
            return defaultPic;
        }
    }
}
