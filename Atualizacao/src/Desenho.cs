/*
 * Captures the primary screen into bitmaps, optionally drawing the mouse cursor over the capture
 * through user32 calls. It also compares two bitmaps pixel by pixel with a per-channel tolerance,
 * scales images to fit a box, and converts images to and from byte arrays and base64 PNG data
 * URIs. The public capture keeps its result in a static field, so the next capture can report
 * whether the screen changed. The other helpers are static and keep no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace Atualizacao
{
    public class Desenho
    {
        /// <summary>
        /// P/Invoke declarations for reading the current cursor, copying its icon and drawing it
        /// onto a device context.
        /// </summary>
        public static class User32
        {
            /// <summary>
            /// cbSize must hold the struct's marshalled size before GetCursorInfo is called.
            /// </summary>
            public struct CURSORINFO
            {
                public Int32 cbSize;
                public Int32 flags;
                public IntPtr hCursor;
                public POINT ptScreenPos;
            }

            /// <summary>
            /// GetIconInfo creates the hbmMask and hbmColor bitmaps, and the caller must delete
            /// them with DeleteObject.
            /// </summary>
            public struct ICONINFO
            {
                public bool fIcon;
                public int xHotspot;
                public int yHotspot;
                public IntPtr hbmMask;
                public IntPtr hbmColor;
            }

            [StructLayout(LayoutKind.Sequential)]
            public struct POINT
            {
                public Int32 x;
                public Int32 y;
            }

            public const Int32 CURSOR_SHOWING = 0x00000001;

            [DllImport("user32.dll")]
            public static extern bool GetCursorInfo(out CURSORINFO pci);

            [DllImport("user32.dll")]
            public static extern IntPtr CopyIcon(IntPtr hIcon);

            [DllImport("user32.dll")]
            public static extern bool DrawIcon(IntPtr hdc, int x, int y, IntPtr hIcon);

            [DllImport("user32.dll")]
            public static extern bool GetIconInfo(IntPtr hIcon, out ICONINFO piconinfo);

            [DllImport("user32.dll")]
            public static extern bool DestroyIcon(IntPtr hIcon);

            [DllImport("gdi32.dll")]
            public static extern bool DeleteObject(IntPtr hObject);
        }

        /// <summary>
        /// Copies the screen rectangle starting at (x, y) into the origin of a new bitmap of the
        /// given size. The caller owns the returned bitmap.
        /// </summary>
        private static Bitmap TelaCapturar(int x, int y, int width, int height, bool cursor = false)
        {
            // 24 bits per pixel, so the capture has no alpha channel.
            var bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            try
            {
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    graphics.CopyFromScreen(x, y, 0, 0, bitmap.Size, CopyPixelOperation.SourceCopy);
                    if (cursor) TelaCapturaMouseCursorAdic(graphics);
                    return bitmap;
                }
            }
            catch
            {
                // A failed capture releases its bitmap before the error goes on.
                bitmap.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Draws the visible cursor at its screen position. Those coordinates are used unchanged as
        /// bitmap coordinates, so they line up only for a capture whose origin is at screen (0, 0),
        /// as the public overload's is.
        /// </summary>
        private static void TelaCapturaMouseCursorAdic(Graphics g)
        {
            User32.CURSORINFO pci;
            // Required by GetCursorInfo; without it the call fails and nothing is drawn.
            pci.cbSize = Marshal.SizeOf(typeof(User32.CURSORINFO));

            if (User32.GetCursorInfo(out pci))
            {
                // Compared for equality with the flag, so any other flag combination skips
                // drawing.
                if (pci.flags == User32.CURSOR_SHOWING)
                {
                    // GetIconInfo is called on a copy owned here, so the copy can be destroyed
                    // afterwards.
                    var hicon = User32.CopyIcon(pci.hCursor);
                    User32.ICONINFO iconInfo;
                    if (User32.GetIconInfo(hicon, out iconInfo))
                    {
                        // The hotspot is the pixel that marks the pointer position. Example:
                        // cursor at (500, 300) with hotspot (1, 1) is drawn from (499, 299).
                        int x = pci.ptScreenPos.x - iconInfo.xHotspot;
                        int y = pci.ptScreenPos.y - iconInfo.yHotspot;

                        // GetHdc locks the Graphics until ReleaseHdc, so no Graphics calls may
                        // come between these two lines.
                        User32.DrawIcon(g.GetHdc(), x, y, pci.hCursor);
                        g.ReleaseHdc();
                        // pci.hCursor is the shared system cursor, not owned here, so only the
                        // copy and its bitmaps are released.
                        if (hicon != IntPtr.Zero)
                            User32.DestroyIcon(hicon);

                        if (iconInfo.hbmColor != IntPtr.Zero)
                            User32.DeleteObject(iconInfo.hbmColor);

                        if (iconInfo.hbmMask != IntPtr.Zero)
                            User32.DeleteObject(iconInfo.hbmMask);
                    }
                }
            }
        }

        /// <summary>
        /// The same Bitmap object that the last public capture handed to its caller, kept for the
        /// next comparison.
        /// </summary>
        private static Bitmap _capturaUltima;

        /// <summary>
        /// Returns true only when CompararUltima is set, an earlier capture exists, and both match
        /// exactly at full tolerance and step 1. The first call therefore always returns false.
        /// Imagem always receives a new bitmap.
        /// </summary>
        public static bool TelaCapturar(ref System.Drawing.Image Imagem, bool MouseCursor = true, bool CompararUltima = false)
        {
            bool SemMudanca = false;

            // Only the primary screen is captured, starting at its top-left corner.
            Imagem = TelaCapturar(0, 0, Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height, MouseCursor);

            // The new capture is compared with the one this method made before, and is kept to be
            // compared next time.
            if (CompararUltima && _capturaUltima != null)
                SemMudanca = ImagensIguais(_capturaUltima, (Bitmap)Imagem);
            _capturaUltima = (Bitmap)Imagem;

            return SemMudanca;
        }



        /// <summary>
        /// Null input gives null. The MemoryStream is left open, because Image.FromStream needs its
        /// stream for the image's lifetime.
        /// </summary>
        public static System.Drawing.Image BytesParaImagem(byte[] Imagem)
        {
            System.Drawing.Image converted = null;
            if (Imagem != null)
            {
                MemoryStream ms = new MemoryStream(Imagem);
                converted = System.Drawing.Image.FromStream(ms);
            }
            return converted;
        }

        /// <summary>
        /// Encodes with the codec whose format GUID matches Formato, passing a single quality
        /// parameter (0–100, default 50). Quality mainly affects lossy formats such as JPEG.
        /// </summary>
        public static byte[] ImagemParaBytes(System.Drawing.Image Imagem, System.Drawing.Imaging.ImageFormat Formato, long Qualidade = 50)
        {
            byte[] result = null;
            if (Imagem != null)
            {
                var codecInfo = ImageCodecInfo.GetImageDecoders().FirstOrDefault(ite => ite.FormatID == Formato.Guid);
                var graphics_quality = System.Drawing.Imaging.Encoder.Quality;
                EncoderParameters encoderParameters = new EncoderParameters(1);
                // Qualidade is a long, which selects the EncoderParameter overload that quality
                // expects.
                var encoder_quality = new EncoderParameter(graphics_quality, Qualidade);
                encoderParameters.Param[0] = encoder_quality;
                MemoryStream ms = new MemoryStream();
                Imagem.Save(ms, codecInfo, encoderParameters);
                result = ms.ToArray();
            }
            return result;
        }
        /// <summary>
        /// Saves in the image's RawFormat, the format it was decoded from.
        /// </summary>
        public static byte[] ImagemParaBytes(System.Drawing.Image Imagem)
        {
            byte[] result = null;
            if (Imagem != null)
            {
                MemoryStream ms = new MemoryStream();
                Imagem.Save(ms, Imagem.RawFormat);
                result = ms.ToArray();
            }
            return result;
        }
        /// <summary>
        /// PNG is lossless, so the bytes keep every pixel.
        /// </summary>
        public static byte[] ImagemParaBytesPng(System.Drawing.Image Imagem)
        {
            byte[] result = null;
            if (Imagem != null)
            {
                MemoryStream ms = new MemoryStream();
                Imagem.Save(ms, ImageFormat.Png);
                result = ms.ToArray();
            }
            return result;
        }




        /// <summary>
        /// Retorna se as duas imagens são iguais
        /// </summary>
        /// <param name="Imagem1">Imagem 1</param>
        /// <param name="Imagem2">Imagem 2</param>
        public static bool ImagensIguais(Bitmap Imagem1, Bitmap Imagem2, byte Percentagem = 100, int PixelPulo = 1)
        {
            // The result stays true until one sampled pixel pair falls outside the tolerance.
            // Images of different sizes return false without comparing pixels.
            bool igual = true;
            if (Imagem1.Width == Imagem2.Width && Imagem1.Height == Imagem2.Height)
            {
                // PixelPulo samples every nth column and row and must be at least 1, or the loop
                // never ends. Example: step 2 on a 4x4 image checks (0,0), (0,2), (2,0) and (2,2).
                for (int x = 0; x < Imagem1.Width; x += PixelPulo)
                {
                    for (int y = 0; y < Imagem1.Height; y += PixelPulo)
                    {
                        var pixel1 = Imagem1.GetPixel(x, y);
                        var pixel2 = Imagem2.GetPixel(x, y);
                        if (!coresIguais(pixel1, pixel2, Percentagem))
                        {
                            igual = false;
                            // Leaves only the y loop. The x loop keeps running, but igual can no
                            // longer become true.
                            break;
                        }
                    }
                }
                return igual;
            }
            else return false;
        }
        /// <summary>
        /// Retorna um valor decimal de Igualdade
        /// </summary>
        /// <param name="Imagem1">Imagem 1</param>
        /// <param name="Imagem2">Imagem 2</param>
        /// <param name="Percentagem">Percentagem de Igualdade de cada Cor</param>
        /// <param name="PixelPulo">Passo de verificação do Algoritimo</param>
        public static double ImagensIgualdade(Bitmap Imagem1, Bitmap Imagem2, byte Percentagem = 100, int PixelPulo = 1)
        {
            // Counts matching and differing sampled pixels, using the same sampling and tolerance
            // as ImagensIguais.
            long ContAcerto = 0;
            long ContErro = 0;
            if (Imagem1.Width == Imagem2.Width && Imagem1.Height == Imagem2.Height)
            {
                for (int x = 0; x < Imagem1.Width; x += PixelPulo)
                {
                    for (int y = 0; y < Imagem1.Height; y += PixelPulo)
                    {
                        var pixel1 = Imagem1.GetPixel(x, y);
                        var pixel2 = Imagem2.GetPixel(x, y);
                        if (!coresIguais(pixel1, pixel2, Percentagem))
                            ContErro++;
                        else
                            ContAcerto++;
                    }
                }
                // Percentage of sampled pixels that match. Example: 3 matches and 1 mismatch give
                // 3 / 4 * 100 = 75. Images of different sizes give 0.
                var result = (ContAcerto / (double)(ContErro + ContAcerto)) * 100;
                return result;
            }
            else return 0;
        }

        private static bool coresIguais(System.Drawing.Color Cor1, System.Drawing.Color Cor2, byte Percentual = 100)
        {
            // The tolerance for each channel is 2 * (100 - Percentual): 100 needs exact R, G and
            // B, 90 allows 20, and 0 allows 200. Alpha is not compared. Values above 100 make the
            // tolerance negative, so no colors match.
            if (Math.Abs(Cor1.R - Cor2.R) > (2 * (100 - Percentual)) ||
                Math.Abs(Cor1.G - Cor2.G) > (2 * (100 - Percentual)) ||
                Math.Abs(Cor1.B - Cor2.B) > (2 * (100 - Percentual))
                )
                return false;
            else return true;
        }
        /// <summary>
        /// Diminui o tamanho da imagem para enquadrar dentro do tamanho maximo Forçando a Proporção
        /// </summary>
        public static Image ImagemTamanhoForcadoEnquadrar(Image Imagem, int LarguraMaxima, int AlturaMaxima)
        {
            // The result is always exactly LarguraMaxima x AlturaMaxima, with the scaled image
            // centred and the unused margin left blank.
            return imagemTamanhoEnquadrar(Imagem, LarguraMaxima, AlturaMaxima, true);
        }

        /// <summary>
        /// Scales the image to the largest size that keeps its aspect ratio and fits the box.
        /// Images smaller than the box are scaled up as well. When ProporcaoForcar is set, the
        /// result is drawn centred on a canvas of the full box size. A null image yields an empty
        /// bitmap of the full box size in either mode.
        /// </summary>
        private static Image imagemTamanhoEnquadrar(Image Imagem, int LarguraMaxima, int AlturaMaxima, bool ProporcaoForcar = false)
        {
            Image result = null;
            Size sizeMax = new Size(LarguraMaxima, AlturaMaxima);
            if (Imagem != null)
            {
                double prop = (double)LarguraMaxima / AlturaMaxima;
                double propImage = (double)Imagem.Width / Imagem.Height;
                int Largura, Altura, Posx, Posy;
                //Determinar o que melhor encaixa o tamanho total da imagem
                if (prop > propImage)
                {
                    Largura = (int)Math.Ceiling(AlturaMaxima * propImage);
                    Altura = AlturaMaxima;
                    Posx = ProporcaoForcar ? (int)Math.Ceiling((LarguraMaxima - (double)Largura) / 2) : 0;
                    Posy = 0;
                }
                else
                {
                    Largura = LarguraMaxima;
                    // Width is the limit here. Example: box 100x200 with image 400x200 (ratio 2)
                    // gives 100x50, and forced mode offsets it by Posy = ceil(150 / 2) = 75.
                    Altura = (int)Math.Ceiling(LarguraMaxima / propImage);
                    Posx = 0;
                    Posy = ProporcaoForcar ? (int)Math.Ceiling((AlturaMaxima - (double)Altura) / 2) : 0;
                }

                // Without forcing, the canvas is just the scaled size, so Posx and Posy stay 0.
                result = new Bitmap(ProporcaoForcar ? LarguraMaxima : Largura, ProporcaoForcar ? AlturaMaxima : Altura);//Cria novo tamanho de imagem
                using (Graphics g = Graphics.FromImage(result))
                {//Gera uma copia com a imagem Redimencionada no Centro da Imagem, a maior possivel
                    Rectangle destRect = new Rectangle(new Point(Posx, Posy), new Size(Largura, Altura));
                    Rectangle srcRect = new Rectangle(new Point(0, 0), Imagem.Size);
                    g.DrawImage(Imagem, destRect, srcRect, GraphicsUnit.Pixel);
                }
            }
            else
                result = new Bitmap(sizeMax.Width, sizeMax.Height);
            return result;
        }
        /// <summary>
        /// Diminui o tamanho da imagem para enquadrar dentro do tamanho maximo
        /// </summary>
        public static Image ImagemTamanhoMaximoEnquadrar(Image Imagem, int LarguraMaxima, int AlturaMaxima)
        {
            // Output has the scaled size itself, with no margins.
            return imagemTamanhoEnquadrar(Imagem, LarguraMaxima, AlturaMaxima, false);
        }
        /// <summary>
        /// Diminui o tamanho da imagem para enquadrar dentro do tamanho maximo caso as dimensões forem maior
        /// </summary>
        public static Image ImagemTamanhoMaximoEnquadrarSeMaior(Image Imagem, int LarguraMaxima, int AlturaMaxima)
        {
            // Scales only when a side exceeds the box. Otherwise, and for null, the same object is
            // returned, so the caller may receive its own image back.
            if (Imagem != null)
                if (Imagem.Size.Width > LarguraMaxima || Imagem.Size.Height > AlturaMaxima)
                    Imagem = imagemTamanhoEnquadrar(Imagem, LarguraMaxima, AlturaMaxima, false);
            return Imagem;
        }

        /// <summary>
        /// Conversão Base64 para byte[]
        /// </summary>
        /// <param name="Imagem64">iVBORw0KGgoAAAANSUhEUgAAANoAAAC... </param>
        public static byte[] Base64PngParaBytes(string Imagem64)
        {
            // Accepts either a bare base64 string or a PNG data URI, removing the URI prefix. A
            // null string throws here, because this check is outside the try.
            if (Imagem64.StartsWith("data:image/png;base64,"))
                Imagem64 = Imagem64.Remove(0, "data:image/png;base64,".Length);

            byte[] image64 = null;
            try
            {
                // Text that is not valid base64 is swallowed, and the method returns null.
                image64 = Convert.FromBase64String(Imagem64);
            }
            catch
            {

            }
            return image64;
        }

        /// <summary>
        /// Converte em Png, retornando a Base64 da imagem
        /// </summary>
        public static string ImagemParaBase64Png(System.Drawing.Image Imagem)
        {
            // The result carries the data URI prefix, which Base64PngParaBytes strips, so the two
            // methods round-trip.
            MemoryStream ms = new MemoryStream();
            Imagem.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
            string base64SomenteCodigo = Convert.ToBase64String(ms.ToArray());
            return "data:image/png;base64," + base64SomenteCodigo;
        }

    }
}
