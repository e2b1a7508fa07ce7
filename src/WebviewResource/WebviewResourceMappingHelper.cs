/*
 * Intercepts WebView image requests and serves them from a local file cache, downloading missing
 * files in the background. UseCacheObject takes the last path segment of the URL without its
 * query, and only png and jpg names go on to CheckImageCache. Regular images are looked up by file
 * name in the image directory; URLs with an avatars segment are stored instead in an avatars
 * folder under the cache-settings directory, under a name built from the query text. A hit is
 * returned as a response opened on the file, with a CORS header on Lollipop and later; a miss
 * starts a download and returns null, so the file is first served on a later request.
 */
namespace tapp.Droid.WebviewResource
{
    using Android.Webkit;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using Android.Util;
    using System;
    using Microsoft.AppCenter.Crashes;
    using tapp.Helpers;
    using global::Android.OS;

    public class WebviewResourceMappingHelper
    {
        public static WebviewResourceMappingHelper Instance = new WebviewResourceMappingHelper();
        /// <summary>
        /// Records, for each URL that started a download, the local path it is written to; a repeat
        /// miss overwrites the entry.
        /// </summary>
        private Dictionary<string, string> _Cache;

        private readonly List<string> _ImagesFormat;

        /// <summary>
        /// Holds the same two extensions as _ImagesFormat, and UseCacheObject requires a format to
        /// appear in both lists.
        /// </summary>
        public List<string> OverridableExtensions { get; }

        public WebviewResourceMappingHelper()
        {
            _Cache = new Dictionary<string, string>();
            _ImagesFormat = new List<string> { "png", "jpg" };
            OverridableExtensions = new List<string> { "png", "jpg" };
        }

        /// <summary>
        /// Matches lower-case extensions exactly; an unknown one, including upper-case "PNG",
        /// yields an empty string.
        /// </summary>
        private string GetMimeType(string fileExtension)
        {
            var r = "";
            switch (fileExtension)
            {
                case "css":
                    r = "text/css";
                    break;
                case "js":
                    r = "text/javascript";
                    break;
                case "png":
                    r = "image/png";
                    break;
                case "jpg":
                    r = "image/jpeg";
                    break;
                case "ico":
                    r = "image/x-icon";
                    break;
                case "woff":
                case "ttf":
                case "eot":
                    r = "application/x-font-opentype";
                    break;
                case "ogg":
                    r = "audio/ogg";
                    break;
                case "mp3":
                    r = "audio/mp3";
                    break;
            }
            return r;
        }

        /// <summary>
        /// File zu einem WebResourceResponse verwandeln. Wenn das aktuelle Android-Gerät Lollipop oder höher ist, erhalten wir am Ende ein WebResourceResponse, 
        /// bei dem CORS aktiviert ist.
        /// </summary>
        private WebResourceResponse GetWebResourceResponseFromFile(string filePath, string mimeType)
        {
            try
            {
                Log.Debug("GetWebResourceResponseFromFile", "3");
                var enc = "UTF-8";
                // The constructor with status, reason phrase and headers needs API 21; older
                // devices get the plain form without the CORS header.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
                {
                    return new WebResourceResponse
                        (mimeType,
                        enc,
                        200,
                        "OK",
                        new Dictionary<string, string>
                        {
                            {"Access-Control-Allow-Origin", "*"}
                        },
                        
                        FileToStream(filePath, mimeType));
                }

                return new WebResourceResponse(mimeType, enc, FileToStream(filePath, mimeType));
            }
            catch (Exception e)
            {
                // Failures opening the file are reported and produce a null response instead of an
                // exception.
                Crashes.TrackError(e);
            }

            return null;
        }


        /// <summary>
        /// Datei aus Assets in eine WebResourceResponse umwandeln. Wenn das aktuelle Android-Gerät Lollipop oder höher ist, erhalten wir am Ende ein WebResourceResponse, 
        /// bei dem CORS aktiviert ist.
        /// </summary>
        private WebResourceResponse GetWebResourceResponseFromAsset(string assetPath, string mimeType)
        {
            // Opened outside the try, so a missing file throws to the caller rather than being
            // tracked.
            var assetFileStream = File.OpenRead(assetPath);
            try
            {
                var enc = "UTF-8";
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
                {
                    return new WebResourceResponse
                        (mimeType,
                        enc,
                        200,
                        "OK",
                        new Dictionary<string, string>
                        {
                        {"Access-Control-Allow-Origin", "*"}
                        },
                        assetFileStream);
                }

                return new WebResourceResponse(mimeType, enc, assetFileStream);
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }

            return null;
        }

        public WebResourceResponse UseCacheObject(string url)
        {
            var title = GetTitle(url);
            var format = GetObjectFormat(title);

            var fileFormats = OverridableExtensions.Contains(format);
            var imagesFormat = _ImagesFormat.FirstOrDefault(x => x.Equals(format));

            if (fileFormats && imagesFormat != null)
                return CheckImageCache(title, format, url);

            return null;
        }

        private string GetTitle(string url)
        {
            return url.Split("/").Last().Split("?").First();
        }

        private string GetObjectFormat(string title)
        {
            return title.Split(".").Last();
        }

        private WebResourceResponse CheckImageCache(string file, string format, string url)
        {
            var filePath = Path.Combine(ZENSALIODirectorys.Image, file);
            // For avatar URLs this rewrites filePath. True means the avatar file is absent, so
            // fileExists stays false and a download follows; false falls through to File.Exists on
            // whichever path is now set.
            var isAvatarImage = CheckAvatarImageCache(url, file, ref filePath);
            var fileExists = false;

            if (!isAvatarImage)
                fileExists = File.Exists(filePath);

            return CheckCache(fileExists, format, ref filePath, url);
        }

        private WebResourceResponse CheckCache(bool exist, string format, ref string filePath, string url)
        {
            if (exist)
            {
                var mimeType = GetMimeType(format);
                try
                {
                    return GetWebResourceResponseFromFile(filePath, mimeType);
                }
                catch (IOException e)
                {
                    Crashes.TrackError(e);
                }
            }
            else
            {
                _Cache[url] = filePath;
                // Started without awaiting, so this request returns null right away and the
                // download finishes in the background.
                DownloadObjectAsync(url, filePath);
            }
            return null;
        }

        private async Task DownloadObjectAsync(string imageUrl, string filePath)
        {
            // Fetches under a unique temporary name (the path plus a 32-character hex GUID) and
            // moves over the target only when complete, so a partial download never sits under the
            // cached name.
            var downloadPath = filePath + "." + Guid.NewGuid().ToString("N");
            try
            {
                using (var client = new WebClient())
                {
                    await client.DownloadFileTaskAsync(new System.Uri(imageUrl), downloadPath);
                    File.Move(downloadPath, filePath, true);
                }
            }
            catch (Exception e)
            {
                // Removes the partial temporary file; the target path is left as it was.
                File.Delete(downloadPath);
                Crashes.TrackError(e);
            }
        }

        private Stream FileToStream(string filePath, string mimeType)
        {
            return File.OpenRead(filePath);
        }

        private bool CheckAvatarImageCache(string url, string file, ref string filePath)
        {
            var sets = url.Split("/");
            Log.Debug("CheckAvatarImageCache", "1");
            // Applies only when a path segment equals "avatars" exactly.
            if (sets.Contains(LinkContants.AVATARS))
            {
                // Example: ".../avatars/pic.png?a1.b" gives uuid "a1.b" and the name
                // "a1_b_pic.png"; without a query the uuid is the segment itself, so "pic.png"
                // becomes "pic_png_pic.png".
                var uuid = sets.Last().Split("?").Last();
                var directory = Path.Combine(ZENSALIODirectorys.CacheSettings, LinkContants.AVATARS);

                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                var avatarImageTitle = string.Format("{0}_{1}", uuid.Replace(".", "_"), file);
                filePath = Path.Combine(directory, avatarImageTitle);

                if (!File.Exists(filePath))
                {
                    // The current name is missing, so every file in the folder whose path contains
                    // the file name, such as a copy saved under an earlier query, is deleted
                    // before the download.
                    var regex = new Regex(Regex.Escape(file));
                    var imageExists = Directory.GetFiles(directory)
                        .Where(x => regex.IsMatch(x));

                    foreach (var oldImage in imageExists)
                    {
                        File.Delete(oldImage);
                    }
                    
                    return true;
                }
            }

            // Also returned when the avatar file already exists, with filePath pointing at it.
            return false;
        }
    }
}
