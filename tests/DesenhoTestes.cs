/*
 * Checks Desenho's image helpers: pixel comparison with a threshold and a sampling step, fitting
 * an image into a box with or without a fixed canvas, PNG to and from Base64 text, and screen
 * capture compared with the previous capture. Every bitmap comes from imagem, so each starts
 * filled with one known color.
 */
using Atualizacao;
using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace Testes
{
    public class DesenhoTestes
    {
        private static Bitmap imagem(int Largura, int Altura, Color Cor)
        {
            var bitmap = new Bitmap(Largura, Altura);
            using (var grafico = Graphics.FromImage(bitmap)) grafico.Clear(Cor);
            return bitmap;
        }

        [Fact]
        public void ImagensComparadasComToleranciaEPulo()
        {
            var imagem1 = imagem(4, 4, Color.FromArgb(100, 100, 100));
            var imagem2 = imagem(4, 4, Color.FromArgb(100, 100, 100));
            // Only pixel (1,1) differs, and only by 10 in red, so 15 of 16 pixels match exactly
            // and the similarity is 15 / 16 × 100 = 93.75.
            imagem2.SetPixel(1, 1, Color.FromArgb(110, 100, 100));

            Assert.False(Desenho.ImagensIguais(imagem1, imagem2));
            // The test expects that 10-unit difference to pass a threshold of 95 but not 96; with
            // the fourth argument at 2, the pixel at (1,1) no longer counts.
            Assert.True(Desenho.ImagensIguais(imagem1, imagem2, 95));
            Assert.False(Desenho.ImagensIguais(imagem1, imagem2, 96));
            Assert.True(Desenho.ImagensIguais(imagem1, imagem2, 100, 2));
            Assert.False(Desenho.ImagensIguais(imagem1, imagem(4, 5, Color.FromArgb(100, 100, 100))));

            Assert.Equal(93.75, Desenho.ImagensIgualdade(imagem1, imagem2));
            Assert.Equal(100, Desenho.ImagensIgualdade(imagem1, imagem2, 95));
            Assert.Equal(100, Desenho.ImagensIgualdade(imagem1, imagem2, 100, 2));
            Assert.Equal(0, Desenho.ImagensIgualdade(imagem1, imagem(5, 4, Color.Black)));
        }

        [Fact]
        public void EnquadrarMantemAProporcao()
        {
            var quadrada = imagem(300, 300, Color.Red);
            // A 300x300 image fitted into 200x100 scales by the smaller ratio, 100/300, to 100x100
            // instead of stretching to the box.
            Assert.Equal(new Size(100, 100), Desenho.ImagemTamanhoMaximoEnquadrar(quadrada, 200, 100).Size);

            var forcada = (Bitmap)Desenho.ImagemTamanhoForcadoEnquadrar(quadrada, 200, 100);
            Assert.Equal(new Size(200, 100), forcada.Size);
            // The forced version keeps the 200x100 canvas, with x 40 left transparent and x 60
            // red, which is consistent with the 100x100 picture centred in columns 50 to 149.
            Assert.Equal(0, forcada.GetPixel(40, 50).A);
            Assert.Equal(Color.Red.ToArgb(), forcada.GetPixel(60, 50).ToArgb());

            var pequena = imagem(10, 10, Color.Red);
            // An image already inside the box comes back as the same instance, while a 400x200
            // image fitted into 100x200 scales by 100/400 to 100x50.
            Assert.Same(pequena, Desenho.ImagemTamanhoMaximoEnquadrarSeMaior(pequena, 100, 200));
            Assert.Equal(new Size(100, 50), Desenho.ImagemTamanhoMaximoEnquadrarSeMaior(imagem(400, 200, Color.Red), 100, 200).Size);
        }

        [Fact]
        public void Base64ComESemPrefixo()
        {
            string base64 = Desenho.ImagemParaBase64Png(imagem(3, 2, Color.Blue));
            Assert.StartsWith("data:image/png;base64,", base64);

            byte[] bytes = Desenho.Base64PngParaBytes(base64);
            // The data URI prefix is optional when decoding, and text that is not Base64 yields
            // null rather than an exception.
            Assert.Equal(bytes, Desenho.Base64PngParaBytes(base64.Substring("data:image/png;base64,".Length)));
            Assert.Equal(new Size(3, 2), Desenho.BytesParaImagem(bytes).Size);
            Assert.Null(Desenho.Base64PngParaBytes("não é base64"));
        }

        [Fact]
        public void TelaCapturarComparaComAUltima()
        {
            Image captura = null;
            Desenho.TelaCapturar(ref captura, true, false);
            Assert.True(Desenho.TelaCapturar(ref captura, true, true));
            Assert.Equal(Screen.PrimaryScreen.Bounds.Size, captura.Size);

            using (var formulario = new Form() { BackColor = Color.Magenta, StartPosition = FormStartPosition.Manual, Location = new Point(0, 0) })
            {
                formulario.Show();
                // Lets the form paint before the next capture, so the magenta area differs from
                // the stored capture.
                Application.DoEvents();
                Assert.False(Desenho.TelaCapturar(ref captura, true, true));
                Assert.False(Desenho.TelaCapturar(ref captura, true, false));
            }
        }
    }
}
