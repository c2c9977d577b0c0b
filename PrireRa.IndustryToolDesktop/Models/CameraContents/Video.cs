/*
 * Gives a video a preview image by caching a JPEG thumbnail beside the video file and recording
 * its path.
 */
using PrireRa.IndustryToolDesktop.Managers;
using System.Drawing.Imaging;
using System.IO;
using System.Threading.Tasks;

namespace PrireRa.IndustryToolDesktop.Models.CameraContents
{
    public class Video : CameraContentBase
    {
        public override async Task LoadPreviewDate()
        {
            string file = FileInfo.FullName + "_tmp.jpg";
            var exists = true;
            // A thumbnail left by an earlier run is reused; otherwise one 120 pixels high is
            // generated.
            if (!File.Exists(file))
            {
                using (var tmp = new VideoThumbGetter())
                {
                    tmp.Load(FileInfo.FullName);
                    exists = tmp.GetThumbnail(file, -1, GetThumbTypeEnum.SizeToHeight, 120);
                }
            }

            // The path is recorded only when generation reported success and the file exists.
            if (exists && File.Exists(file))
            {
                ThumbmainFileName = file;
            }
        }
    }
}
