/*
 * Looks up per-cell corrections in a grid file and applies them to a longitude/latitude pair. The
 * stream starts with four little-endian 32-bit bounds in hundredths of a degree. From byte 16 it
 * holds row-major cells of two little-endian 16-bit offsets, one cell per hundredth of a degree in
 * each direction. GetLonLatAfterOffset checks the bounds and GetRealOffset interpolates between
 * the four surrounding cells fetched by GetOffset. The correction is then added in level-18 Web
 * Mercator pixel space and the point is converted back to degrees. GetOffset caches one block of
 * 101 by 101 cells in gbuffer and reloads only when a request falls in a different 100-cell block.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace GMap.NET.Extends
{
    /// <summary>
    ///     偏移地图类
    /// </summary>
    internal class ChinaOffsetMap
    {
        /// <summary>
        ///     文件头
        /// </summary>
        private class SOffsetMapFileHeader
        {
            /// <summary>
            /// Lower longitude bound in hundredths of a degree; ixToLng minus ixFromLng is the
            /// number of cells in each row.
            /// </summary>
            public int ixFromLng;

            public int ixToLng;

            /// <summary>
            /// Lower latitude bound in hundredths of a degree; iyToLat minus iyFromLat is the
            /// number of rows.
            /// </summary>
            public int iyFromLat;

            public int iyToLat;
        }

        /// <summary>
        ///     偏移量（整点）
        /// </summary>
        private class SOffsetXY
        {
            /// <summary>
            /// Stored correction in level-18 pixels, signed.
            /// </summary>
            public short sXOffset;

            public short sYOffset;
        }

        /// <summary>
        ///     偏移量（实际）
        /// </summary>
        private class SRealOffsetXY
        {
            /// <summary>
            /// Interpolated correction in level-18 pixels; it is truncated to an int when applied.
            /// </summary>
            public double dXOffset;

            public double dYOffset;
        }

        /// <summary>
        ///     读取文件缓冲
        /// </summary>
        private byte[] gbuffer;

        /// <summary>
        ///     文件头
        /// </summary>
        private SOffsetMapFileHeader header;

        /// <summary>
        ///     文件名
        /// </summary>
        private string filename;

        /// <summary>
        ///     文件输入指针
        /// </summary>
        private Stream pFileIn;

        /// <summary>
        ///     X起始点
        /// </summary>
        private int ixFromX;

        /// <summary>
        ///     Y起始点
        /// </summary>
        private int iyFromY;

        private LoadProgress loadProgress;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal ChinaOffsetMap(Stream FileIn)
        {
            // The stream must support Position and Seek, because GetOffset rewinds it to 0 and
            // seeks to each row it loads.
            pFileIn = FileIn;
            // -1 means no block is cached yet, which forces the first GetOffset call to load one.
            ixFromX = -1;
            iyFromY = -1;
            header = new SOffsetMapFileHeader();
            int iRead1 = pFileIn.ReadByte(),
                iRead2 = pFileIn.ReadByte(),
                iRead3 = pFileIn.ReadByte(),
                iRead4 = pFileIn.ReadByte();
            // Bytes are combined least significant first; ReadByte returns -1 past the end, and
            // the mask turns that into 0xFF instead of raising an error.
            header.ixFromLng = ((iRead4 & 0xFF) << 24) | ((iRead3 & 0xFF) << 16) | ((iRead2 & 0xFF) << 8) | (iRead1 & 0xFF);
            iRead1 = pFileIn.ReadByte();
            iRead2 = pFileIn.ReadByte();
            iRead3 = pFileIn.ReadByte();
            iRead4 = pFileIn.ReadByte();
            header.ixToLng = ((iRead4 & 0xFF) << 24) | ((iRead3 & 0xFF) << 16) | ((iRead2 & 0xFF) << 8) | (iRead1 & 0xFF);
            iRead1 = pFileIn.ReadByte();
            iRead2 = pFileIn.ReadByte();
            iRead3 = pFileIn.ReadByte();
            iRead4 = pFileIn.ReadByte();
            header.iyFromLat = ((iRead4 & 0xFF) << 24) | ((iRead3 & 0xFF) << 16) | ((iRead2 & 0xFF) << 8) | (iRead1 & 0xFF);
            iRead1 = pFileIn.ReadByte();
            iRead2 = pFileIn.ReadByte();
            iRead3 = pFileIn.ReadByte();
            iRead4 = pFileIn.ReadByte();
            header.iyToLat = ((iRead4 & 0xFF) << 24) | ((iRead3 & 0xFF) << 16) | ((iRead2 & 0xFF) << 8) | (iRead1 & 0xFF);

            // Cache for one block of 101 rows of 101 four-byte cells (40,804 bytes), filled by
            // GetOffset.
            gbuffer = new byte[101 * 101 * 4]; // 分配缓冲区
        }

        /// <summary>
        /// Projects degrees to absolute pixels at zoom iLevel with a world width of 256 times
        /// 2^iLevel; at level 0, longitude 0 gives x = 256 * 180 / 360 = 128, and latitude 0 gives
        /// tan(pi/4) = 1, so t = 0 and y = 128, the map centre.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LonLat2GMAbsPt(int iLevel, double dxLon, double dyLat, int[] ixy)
        {
            // 经度转换
            int ixAll = 1, i = 0;
            for (i = 0; i < iLevel; i++)
                ixAll = ixAll * 2;
            ixAll = ixAll * 256;
            dxLon += 180;
            double pi = Math.PI, t;
            ixy[0] = (int)(ixAll * dxLon / 360);

            if (dyLat > 0)
            {
                t = Math.Log(Math.Tan((90 + dyLat) * pi / 360)) / pi;
                // t is the Mercator ordinate scaled so it is 1 at the top edge and -1 at the
                // bottom, so y grows southward from 0 to ixAll.
                ixy[1] = (int)((1 - t) * ixAll / 2);
            }
            else
            {
                t = Math.Log(Math.Tan((90 + dyLat) * pi / 360)) / pi;
                ixy[1] = (int)((1 - t) * ixAll / 2);
            }
        }

        /// <summary>
        /// Inverse of LonLat2GMAbsPt, except that ixAll here is half the world width (128 times
        /// 2^iLevel); adding 0.5 converts the pixel's centre rather than its corner.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GMAbsPt2LonLat(int iLevel, int ix, int iy, double[] dxyLonLat)
        {
            int ixAll = 1, i = 0;
            for (i = 0; i < iLevel; i++)
                ixAll = ixAll * 2;
            ixAll = ixAll * 128;

            double dx;
            dx = ix + 0.5;
            dxyLonLat[0] = 180 * dx / ixAll - 180;
            if (dxyLonLat[0] > 180)
                dxyLonLat[0] = dxyLonLat[0] - 360;

            dxyLonLat[1] = 0;
            double dy;
            // Rows above the equator use the inverse Mercator formula directly, and rows below
            // mirror the distance from the equator and negate the latitude; at level 0, iy = 127
            // gives dy = 1 - 127.5/128 ≈ 0.0039, so the latitude is about 0.70 degrees north.
            if (iy < ixAll)
            {
                dy = 1 - (iy + 0.5) / ixAll;
                dy = Math.Exp(Math.PI * dy);
                dxyLonLat[1] = 360 * Math.Atan(dy) / Math.PI - 90;
            }
            else
            {
                dy = (iy + 0.5) / ixAll - 1;
                dy = Math.Exp(Math.PI * dy);
                dxyLonLat[1] = 360 * Math.Atan(dy) / Math.PI - 90;
                dxyLonLat[1] = -dxyLonLat[1];
            }
        }

        /// <summary>
        /// Replaces only the header and filename; grid cells are still read from the stream passed
        /// to the constructor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadOffsetFromFile(string FilePath)
        {
            filename = FilePath;
            int iRead1, iRead2, iRead3, iRead4;
            using (FileStream fileIn = File.OpenRead(FilePath))
            {
                header = new SOffsetMapFileHeader();
                iRead1 = fileIn.ReadByte();
                iRead2 = fileIn.ReadByte();
                iRead3 = fileIn.ReadByte();
                iRead4 = fileIn.ReadByte();
                header.ixFromLng = ((iRead4 & 0xFF) << 24) | ((iRead3 & 0xFF) << 16) | ((iRead2 & 0xFF) << 8) |
                                (iRead1 & 0xFF);
                iRead1 = fileIn.ReadByte();
                iRead2 = fileIn.ReadByte();
                iRead3 = fileIn.ReadByte();
                iRead4 = fileIn.ReadByte();
                header.ixToLng = ((iRead4 & 0xFF) << 24) | ((iRead3 & 0xFF) << 16) | ((iRead2 & 0xFF) << 8) |
                              (iRead1 & 0xFF);
                iRead1 = fileIn.ReadByte();
                iRead2 = fileIn.ReadByte();
                iRead3 = fileIn.ReadByte();
                iRead4 = fileIn.ReadByte();
                header.iyFromLat = ((iRead4 & 0xFF) << 24) | ((iRead3 & 0xFF) << 16) | ((iRead2 & 0xFF) << 8) |
                                (iRead1 & 0xFF);
                iRead1 = fileIn.ReadByte();
                iRead2 = fileIn.ReadByte();
                iRead3 = fileIn.ReadByte();
                iRead4 = fileIn.ReadByte();
                header.iyToLat = ((iRead4 & 0xFF) << 24) | ((iRead3 & 0xFF) << 16) | ((iRead2 & 0xFF) << 8) |
                              (iRead1 & 0xFF);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetOnLoadProgress(LoadProgress loadPrs)
        {
            loadProgress = loadPrs;
        }

        /// <summary>
        /// Writes the stored correction for cell (ixPos, iyPos) into rXY and returns true; it
        /// returns false with zero offsets for cells outside the grid or when a needed row starts
        /// past the end of the stream.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool GetOffset(int ixPos, int iyPos, SOffsetXY rXY)
        {
            //偏移量
            int ixOffset, iyOffset;
            //指针
            int ixDataOffset;
            rXY.sXOffset = rXY.sYOffset = 0;
            //经度总网格数
            ixOffset = header.ixToLng - header.ixFromLng;
            //纬度总网格数
            iyOffset = header.iyToLat - header.iyFromLat;
            //是否超过边界
            if (ixPos < 0 || ixPos >= ixOffset || iyPos < 0 || iyPos >= iyOffset)
                return false;
            //每100单位装载文件数据
            if (ixFromX < 0 || iyFromY < 0 || ixFromX != (ixPos / 100) * 100 || iyFromY != (iyPos / 100) * 100)
            {
                // Block origins are the cell indices rounded down to a multiple of 100; for
                // example, cell (250, 137) belongs to the block at (200, 100).
                ixFromX = (ixPos / 100) * 100;
                iyFromY = (iyPos / 100) * 100;
                pFileIn.Position = 0;

                int iOldPointer = 0,
                    iPointer = 0;
                int iReadLen = 0, iWantLen = 101 * 4;
                byte[] rowbuffer = new byte[404];
                for (int i = 0; i < 101; i++)
                {
                    // Absolute byte offset of row i's first cell: 16 header bytes plus 4 bytes per
                    // cell; with 5000 cells per row and block (200, 100), row 0 starts at
                    // 100*5000*4 + 200*4 + 16 = 2,000,816.
                    iPointer = (iyFromY + i) * ixOffset * 4 + ixFromX * 4 + 16;
                    // A seek relative to Current reaches iPointer because the previous row left
                    // the position at iOldPointer plus iReadLen; on the first row both are 0 and
                    // Position was just reset.
                    pFileIn.Seek(iPointer - iOldPointer - iReadLen, System.IO.SeekOrigin.Current);
                    iOldPointer = iPointer;
                    if (pFileIn.Length - pFileIn.Position - 1 >= rowbuffer.Length)
                    {
                        pFileIn.Read(rowbuffer, 0, rowbuffer.Length);
                        iReadLen = 101 * 4;
                    }
                    else
                    {
                        iReadLen = (int)(pFileIn.Length - pFileIn.Position - 1);
                        if (iReadLen < 0)
                            return false;
                        pFileIn.Read(rowbuffer, 0, iReadLen);
                    }
                    System.Array.Copy(rowbuffer, 0, gbuffer, i * 101 * 4, iWantLen);
                }
            }
            // The row stride inside the block is 101 cells; for cell (250, 137) this gives (37*101
            // + 50)*4 = 15,148.
            ixDataOffset = ((iyPos % 100) * 101 + ixPos % 100) * 4;
            rXY.sXOffset = (short)(((gbuffer[ixDataOffset + 1] & 0xFF) << 8) | (gbuffer[ixDataOffset] & 0xFF));
            rXY.sYOffset = (short)(((gbuffer[ixDataOffset + 3] & 0xFF) << 8) | (gbuffer[ixDataOffset + 2] & 0xFF));
            return true;
        }

        /// <summary>
        /// Bilinear interpolation over the four cells around the point, in hundredths of a degree
        /// from the grid origin; for example, longitude 116.405 with ixFromLng 7200 gives 4440.5,
        /// which is cell 4440 with fraction 0.5.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool GetRealOffset(double dxRefLng, double dyRefLat, SRealOffsetXY rXY)
        {
            double dyPosPC, dxPosPC;
            dyPosPC = (dyRefLat - header.iyFromLat / 100.0) * 100;
            dxPosPC = (dxRefLng - header.ixFromLng / 100.0) * 100;
            int ixPos, iyPos;
            ixPos = (int)dxPosPC;
            iyPos = (int)dyPosPC;
            SOffsetXY[] xyXY = new SOffsetXY[] { new SOffsetXY(), new SOffsetXY(), new SOffsetXY(), new SOffsetXY() };
            bool[] bHas = new bool[4];
            int iHasCount = 0;
            for (int i = 0; i < 4; i++)
            {
                // i visits (x, y), (x+1, y), (x, y+1) and (x+1, y+1), so corners 0 and 1 lie in
                // row y and corners 2 and 3 in row y+1.
                bHas[i] = GetOffset(ixPos + i % 2, iyPos + i / 2, xyXY[i]);
                if (bHas[i])
                    iHasCount++;
            }
            // The method fails only when all four corners lie outside the grid or cannot be read;
            // any single corner is enough.
            if (iHasCount == 0)
                return false;
            SRealOffsetXY xyA = new SRealOffsetXY(),
                xyB = new SRealOffsetXY();
            bool bAHave = false,
                bBHave = false;
            // A missing corner is replaced by its row neighbour instead of being weighted. With
            // both present, each corner is weighted by the distance to the other, so a fraction of
            // 0.5 averages them.
            if (bHas[0] || bHas[1])
            {
                if (!bHas[0])
                {
                    xyA.dXOffset = xyXY[1].sXOffset;
                    xyA.dYOffset = xyXY[1].sYOffset;
                }
                else if (!bHas[1])
                {
                    xyA.dXOffset = xyXY[0].sXOffset;
                    xyA.dYOffset = xyXY[0].sYOffset;
                }
                else
                {
                    xyA.dXOffset = xyXY[0].sXOffset * (double)(ixPos + 1 - dxPosPC) + xyXY[1].sXOffset * (double)(dxPosPC - ixPos);
                    xyA.dYOffset = xyXY[0].sYOffset * (double)(ixPos + 1 - dxPosPC) + xyXY[1].sYOffset * (double)(dxPosPC - ixPos);
                }
                bAHave = true;
            }
            if (bHas[2] || bHas[3])
            {
                if (!bHas[2])
                {
                    xyB.dXOffset = xyXY[3].sXOffset;
                    xyB.dYOffset = xyXY[3].sYOffset;
                }
                else if (!bHas[3])
                {
                    xyB.dXOffset = xyXY[2].sXOffset;
                    xyB.dYOffset = xyXY[2].sYOffset;
                }
                else
                {
                    xyB.dXOffset = xyXY[2].sXOffset * (double)(ixPos + 1 - dxPosPC) + xyXY[3].sXOffset * (double)(dxPosPC - ixPos);
                    xyB.dYOffset = xyXY[2].sYOffset * (double)(ixPos + 1 - dxPosPC) + xyXY[3].sYOffset * (double)(dxPosPC - ixPos);
                }
                bBHave = true;
            }
            // The two row results are blended along latitude in the same way, falling back to
            // whichever row had data.
            if (!bAHave)
            {
                rXY.dXOffset = xyB.dXOffset;
                rXY.dYOffset = xyB.dYOffset;
            }
            else if (!bBHave)
            {
                rXY.dXOffset = xyA.dXOffset;
                rXY.dYOffset = xyA.dYOffset;
            }
            else
            {
                rXY.dXOffset = xyA.dXOffset * (double)(iyPos + 1 - dyPosPC) + xyB.dXOffset * (double)(dyPosPC - iyPos);
                rXY.dYOffset = xyA.dYOffset * (double)(iyPos + 1 - dyPosPC) + xyB.dYOffset * (double)(dyPosPC - iyPos);
            }
            return true;
        }

        /// <summary>
        /// Writes the corrected point as [longitude, latitude]. Points outside the header's
        /// inclusive bounds, and points with no readable surrounding cells, are copied through
        /// unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetLonLatAfterOffset(double dxRefLng, double dyRefLat, double[] dxyRetLngLat)
        {
            int[] iPointX = new int[2];
            if (dxRefLng < header.ixFromLng / 100.0 || dxRefLng > header.ixToLng / 100.0 ||
                dyRefLat < header.iyFromLat / 100.0 || dyRefLat > header.iyToLat / 100.0)
            {
                dxyRetLngLat[0] = dxRefLng;
                dxyRetLngLat[1] = dyRefLat;
                return;
            }
            SRealOffsetXY rXY = new SRealOffsetXY();
            if (!GetRealOffset(dxRefLng, dyRefLat, rXY))
            {
                dxyRetLngLat[0] = dxRefLng;
                dxyRetLngLat[1] = dyRefLat;
                return;
            }

            // Corrections apply in level-18 pixel space, where the world is 256 * 2^18 =
            // 67,108,864 pixels wide, and fractional offsets are truncated toward zero before
            // being added.
            LonLat2GMAbsPt(18, dxRefLng, dyRefLat, iPointX);
            iPointX[0] += (int)rXY.dXOffset;
            iPointX[1] += (int)rXY.dYOffset;

            // Projection truncates to whole pixels and the inverse uses pixel centres, so a zero
            // offset still moves the point by up to half a level-18 pixel.
            GMAbsPt2LonLat(18, iPointX[0], iPointX[1], dxyRetLngLat);
        }

        /// <summary>
        /// Progress callback registered through SetOnLoadProgress, taking a current count and a
        /// total.
        /// </summary>
        public interface LoadProgress
        {
            void LoadPrs(int progress, int total);
        }
    }
}
