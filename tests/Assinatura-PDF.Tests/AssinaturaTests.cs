/*
 * End-to-end tests of signing: each drives the form through Tela against the server fixture, then
 * opens the signed PDFs with iTextSharp to check them. assinado verifies one file's single
 * signature and returns page 1's content, and assinarLinha clicks a grid row's sign cell and waits
 * for that row to leave the grid. Tests share the server process and the static user in Constante,
 * so a test that needs a fresh user calls Program.iniciar again.
 */
using Assinatura_PDF.Classes;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace Assinatura_PDF.Tests
{
    public class AssinaturaTests : IClassFixture<Servidor>
    {
        private const string medico = "CN=Medico Teste Selbevan";

        // Checks that the file's signature is valid, made with the test certificate, and stands on its
        // last page; returns the content of the first page.
        private static string assinado(string arquivo)
        {
            var reader = new PdfReader(File.ReadAllBytes(arquivo));
            // Single fails the test when the file has no signature or more than one.
            var nome = reader.AcroFields.GetSignatureNames().Single();
            var pkcs7 = reader.AcroFields.VerifySignature(nome);
            Assert.True(pkcs7.Verify());
            Assert.Equal("SHA256", pkcs7.GetHashAlgorithm());
            Assert.Contains(medico, pkcs7.SigningCertificate.SubjectDN.ToString());
            // The first of the returned floats is the page number, so equality with NumberOfPages
            // places the signature on the last page.
            Assert.Equal(reader.NumberOfPages, (int)reader.AcroFields.GetFieldPositions(nome)[0]);
            // Read as ASCII, the content stream shows text as literals such as "(Pagina 1)", which
            // the tests search for.
            return Encoding.ASCII.GetString(reader.GetPageContent(1));
        }

        private static void assinarLinha(Tela tela, string id)
        {
            var grid = tela.controle<DataGridView>("DbGrid");
            tela.esperar(() => grid.Rows.Count > 0);
            var linha = grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[0].Value == id).Index;
            // OnCellClick is protected, hence reflection; column 7 is the last cell of a row, the
            // one showing "Assinar".
            typeof(DataGridView).GetMethod("OnCellClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid, new object[] { new DataGridViewCellEventArgs(7, linha) });
            // Waits for both an alert and the removal of the row with that id from the grid.
            tela.esperar(() => tela.alertas.Count > 0 && grid.Rows.Cast<DataGridViewRow>().All(r => (string)r.Cells[0].Value != id));
            Assert.Equal(new[] { "Assinado" }, tela.alertas);
            // Signing leaves the chosen certificate's subject stored on the user.
            Assert.Contains(medico, Constante.usuario.getSubject());
        }

        [Fact]
        public void Certificate_button_selects_the_chosen_certificate_or_none()
        {
            Tela.executar(tela =>
            {
                tela.controle<Button>("btnSelectCertificate").PerformClick();
                Assert.Contains(medico, tela.controle<Label>("lblCertificadoSelecionado").Text);
                Assert.Equal(tela.controle<Label>("lblCertificadoSelecionado").Text, Constante.usuario.getSubject());

                // Resets the user so the second click starts with an empty subject.
                Program.iniciar();
                // Makes Tela's dialog handler press Cancel in the certificate dialog.
                tela.escolherCertificado = false;
                tela.controle<Button>("btnSelectCertificate").PerformClick();
                Assert.Equal("", Constante.usuario.getSubject());
                // One alert per click: the first for the chosen certificate, the second for none.
                Assert.Equal(new[] { "Sucesso", "Atenção" }, tela.alertas);
            });
        }

        [Fact]
        public void Signing_a_prontuario_sends_the_signed_ASO_and_Prontuario()
        {
            var pasta = Path.Combine(Servidor.pasta, "dados/arquivos/101");
            // Removes signed outputs of earlier runs so the asserts only see files written by this
            // one.
            foreach (var arquivo in Directory.GetFiles(pasta, "*-assinado.pdf")) File.Delete(arquivo);
            Tela.executar(tela => assinarLinha(tela, "101"));
            // The text literal on page 1 shows which document the signed file came from.
            Assert.Contains("(ASO 2026/0101", assinado(Path.Combine(pasta, "ASO-101-assinado.pdf")));
            Assert.Contains("(Prontuario 2026/0101", assinado(Path.Combine(pasta, "Prontuario-101-assinado.pdf")));
            // The temp folder ends empty, so the signing flow leaves none of its working files
            // there.
            Assert.Empty(Directory.GetFiles("C:\\selbevan\\temp"));
        }

        [Fact]
        public void Signing_an_audiometria_sends_the_signed_Audiometria()
        {
            var arquivo = Path.Combine(Servidor.pasta, "dados/audiometrias/102/Audiometria-102-assinado.pdf");
            // File.Delete does nothing when the file is absent, so a first run also works.
            File.Delete(arquivo);
            Tela.executar(tela => assinarLinha(tela, "102"));
            Assert.Contains("(Audiometria 2026/0102", assinado(arquivo));
        }

        [Fact]
        public void Each_Sign_method_signs_the_last_page_with_the_selected_certificate()
        {
            Tela.executar(tela =>
            {
                var documento = new Document();
                // Two pages, so a signature on the last page is told apart from one on the first.
                PdfWriter.GetInstance(documento, new FileStream("C:\\selbevan\\temp\\teste.pdf", FileMode.Create));
                documento.Open();
                documento.Add(new Paragraph("Pagina 1"));
                documento.NewPage();
                documento.Add(new Paragraph("Pagina 2"));
                documento.Close();

                // Each method takes a name without extension and, as the asserts show, writes
                // name-assinado.pdf beside it in the temp folder.
                var metodos = new Action<string>[] { tela.form.SignDocumento, tela.form.SignProntuario, tela.form.SignAso, tela.form.SignAudiometria };
                for (var i = 0; i < metodos.Length; i++)
                {
                    // A fresh copy per method, e.g. teste2.pdf for SignAso.
                    File.Copy("C:\\selbevan\\temp\\teste.pdf", "C:\\selbevan\\temp\\teste" + i + ".pdf", true);
                    metodos[i]("teste" + i);
                    Assert.Contains("(Pagina 1)", assinado("C:\\selbevan\\temp\\teste" + i + "-assinado.pdf"));
                }

                File.Copy("C:\\selbevan\\temp\\teste.pdf", "C:\\selbevan\\temp\\outro.pdf", true);
                var subject = Constante.usuario.getSubject();
                // A subject that matches no installed certificate makes signing throw.
                Constante.usuario.setSubject("CN=Ninguem");
                var erro = Assert.Throws<Exception>(() => tela.form.SignDocumento("outro"));
                Assert.EndsWith("Verifique se o certificado está instaldo ou conectado.", erro.Message);

                // The failed signing leaves no file open: the same document signs once the certificate is found.
                Constante.usuario.setSubject(subject);
                tela.form.SignDocumento("outro");
                Assert.Contains("(Pagina 1)", assinado("C:\\selbevan\\temp\\outro-assinado.pdf"));
            });
        }
    }
}
