/*
 * A folder entry that counts its pictures and videos and keeps any camera content items in
 * Children.
 */
using System.Collections.Generic;
using System.IO;

namespace PrireRa.IndustryToolDesktop.Models.CameraContents
{
    public class Folder : CameraContentBase
    {
        public int PicCount { get; set; }

        public int VideoCount { get; set; }

        public DirectoryInfo DirectoryInfo { get; set; }

        public List<CameraContentBase> Children { get; }

        public Folder() : base()
        {
            // Children is created here and has no setter, so it is never null; callers add to it
            // rather than replace it.
            Children = new List<CameraContentBase>();
        }
    }
}
