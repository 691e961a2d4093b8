/*
 * Fetches the list of records awaiting signature from the server, then signs PDFs for a row the
 * user picks. Signing uses a certificate from the current user's Windows personal store and writes
 * the result to a local temp folder. When the form is shown, and on refresh, atualizaDados fills
 * the grid. A click on the button column clears C:\selbevan\temp, downloads the row's PDFs and
 * signs each with SignDocumento. It then uploads the signed copies, clears the folder again and
 * reloads the grid. State shared between calls is the certificate subject kept in
 * Constante.usuario: selectedCertificate writes it and the signing methods read it back to find
 * the certificate. Minimizing hides the form in the tray, and double-clicking the tray icon
 * restores it.
 */
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.security;
using Newtonsoft.Json.Linq;
using Org.BouncyCastle.X509;
using System;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using System.IO;
using System.Security.Cryptography.X509Certificates;

namespace Assinatura_PDF.Classes
{
    public partial class FrmProntuario : Form
    {
        /// <summary>
        /// Holds the "value" token of the last list reply; it is static, so every instance of the
        /// form shares it. Items are read by index with field names that line up with the grid
        /// columns.
        /// </summary>
        private static JToken prontuarioList;
        public FrmProntuario()
        {
            InitializeComponent();

            
        }

        /// <summary>
        /// Minimizing hides the window entirely, leaving only the tray icon as a way back.
        /// </summary>
        private void FrmProntuario_Resize(object sender, EventArgs e)
        {
            if (WindowState == FormWindowState.Minimized)
            {
                Hide();
                notifyIcon.Visible = true;
            }
        }
        /// <summary>
        /// Restores the window from the tray and hides the icon until the next minimize sets it
        /// visible again.
        /// </summary>
        private void notifyIcon_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            Show();
            WindowState = FormWindowState.Normal;
            notifyIcon.Visible = false;
        }

        /// <summary>
        /// Reads temp\&lt;name&gt;.pdf, which the click handler must already have downloaded, and
        /// writes temp\&lt;name&gt;-assinado.pdf. FileMode.Create truncates any earlier output
        /// before signing starts, so a failure can leave an empty or partial output file behind.
        /// </summary>
        public void SignDocumento(string nomeDocumento) {
            PdfReader reader = new PdfReader("C:\\selbevan\\temp\\" + nomeDocumento + ".pdf");
            FileStream saida = new FileStream("C:\\selbevan\\temp\\" + nomeDocumento + "-assinado.pdf", FileMode.Create);
            try
            {
                // The '\0' argument keeps the input's PDF version; the stamper writes the signed
                // document into saida.
                PdfStamper stamper = PdfStamper.CreateSignature(reader, saida, '\0');

                // An empty subject means no certificate has been picked yet, so the picker dialog
                // opens once here; cancelling it aborts the signing with an exception.
                if (Constante.usuario.getSubject().Length == 0)
                {
                    if (!selectedCertificate())
                    {
                        throw new Exception("Erro ao assinar documentos. Certificado não selecionado.");
                    }
                }
                // OpenExistingOnly opens the CurrentUser personal store without creating it if
                // absent.
                X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);

                store.Open(OpenFlags.OpenExistingOnly);

                string subject = Constante.usuario.getSubject();
                X509Certificate2Collection certificados = store.Certificates;
                // Exact subject distinguished-name match with validOnly false, so matching
                // certificates are returned even if expired; when several match, the first one is
                // used.
                X509Certificate2Collection colecao = certificados.Find(X509FindType.FindBySubjectDistinguishedName, subject, false);

                // No match happens when the stored subject no longer corresponds to an installed
                // certificate, for example a removed token.
                if (colecao.Count == 0)
                {
                    throw new Exception("Erro ao assinar documentos. Certificado não selecionado. Verifique se o certificado está instaldo ou conectado.");
                }
                X509Certificate2 cert = colecao[0];

                X509CertificateParser cp = new X509CertificateParser();
                // The chain holds only the signer certificate, converted to BouncyCastle form from
                // its raw DER bytes; no intermediate certificates are embedded.
                Org.BouncyCastle.X509.X509Certificate[] chain = new Org.BouncyCastle.X509.X509Certificate[] { cp.ReadCertificate(cert.RawData) };
                // Signs with the certificate's private key through the Windows certificate,
                // hashing with SHA-256.
                IExternalSignature pks = new X509Certificate2Signature(cert, "SHA-256");
                // parametros de assinatura
                PdfSignatureAppearance appearance = stamper.SignatureAppearance;
                // Places a visible field named "Signature" on the last page, from (100,100) to
                // (250,150) in PDF points, which is 150 wide by 50 tall.
                appearance.SetVisibleSignature(new iTextSharp.text.Rectangle(100, 100, 250, 150), reader.NumberOfPages, "Signature");
                // The field shows the signer name beside the description text. The call below
                // passes null for the CRL, OCSP and timestamp clients and 0 so iText estimates the
                // signature size, producing a plain CMS signature.
                appearance.Render = PdfSignatureAppearance.SignatureRender.NameAndDescription;
                // Assinatura
                MakeSignature.SignDetached(appearance, pks, chain, null, null, null, 0, CryptoStandard.Cms);

                // nao esquecer de fechar os streams
                stamper.Close();
            }
            finally
            {
                // Runs even when signing throws, releasing both files. On success, stamper.Close
                // has already finished writing the output.
                saida.Close();
                reader.Close();
            }
        }

        /// <summary>
        /// Same steps and same temp paths as SignDocumento, only with a differently named
        /// parameter.
        /// </summary>
        public void SignProntuario(string nomeProntuario)
        {
            PdfReader reader = new PdfReader("C:\\selbevan\\temp\\" + nomeProntuario + ".pdf");
            FileStream saida = new FileStream("C:\\selbevan\\temp\\" + nomeProntuario + "-assinado.pdf", FileMode.Create);
            try
            {
                PdfStamper stamper = PdfStamper.CreateSignature(reader, saida, '\0');

                if (Constante.usuario.getSubject().Length == 0)
                {
                    if (!selectedCertificate())
                    {
                        throw new Exception("Erro ao assinar documentos. Certificado não selecionado.");
                    }
                }
                X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);

                store.Open(OpenFlags.OpenExistingOnly);

                string subject = Constante.usuario.getSubject();
                X509Certificate2Collection certificados = store.Certificates;
                X509Certificate2Collection colecao = certificados.Find(X509FindType.FindBySubjectDistinguishedName, subject, false);

                if (colecao.Count == 0)
                {
                    throw new Exception("Erro ao assinar documentos. Certificado não selecionado. Verifique se o certificado está instaldo ou conectado.");
                }
                X509Certificate2 cert = colecao[0];

                X509CertificateParser cp = new X509CertificateParser();
                Org.BouncyCastle.X509.X509Certificate[] chain = new Org.BouncyCastle.X509.X509Certificate[] { cp.ReadCertificate(cert.RawData) };
                IExternalSignature pks = new X509Certificate2Signature(cert, "SHA-256");
                // parametros de assinatura
                PdfSignatureAppearance appearance = stamper.SignatureAppearance;
                appearance.SetVisibleSignature(new iTextSharp.text.Rectangle(100, 100, 250, 150), reader.NumberOfPages, "Signature");
                appearance.Render = PdfSignatureAppearance.SignatureRender.NameAndDescription;
                // Assinatura
                MakeSignature.SignDetached(appearance, pks, chain, null, null, null, 0, CryptoStandard.Cms);

                // nao esquecer de fechar os streams
                stamper.Close();
            }
            finally
            {
                saida.Close();
                reader.Close();
            }
        }

        /// <summary>
        /// Same steps and same temp paths as SignDocumento, only with a differently named
        /// parameter.
        /// </summary>
        public void SignAso(string nomeAso)
        {
            PdfReader reader = new PdfReader("C:\\selbevan\\temp\\" + nomeAso + ".pdf");
            FileStream saida = new FileStream("C:\\selbevan\\temp\\" + nomeAso + "-assinado.pdf", FileMode.Create);
            try
            {
                PdfStamper stamper = PdfStamper.CreateSignature(reader, saida, '\0');

                if (Constante.usuario.getSubject().Length == 0)
                {
                    if (!selectedCertificate())
                    {
                        throw new Exception("Erro ao assinar documentos. Certificado não selecionado.");
                    }
                }
                X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);

                store.Open(OpenFlags.OpenExistingOnly);

                string subject = Constante.usuario.getSubject();
                X509Certificate2Collection certificados = store.Certificates;
                X509Certificate2Collection colecao = certificados.Find(X509FindType.FindBySubjectDistinguishedName, subject, false);

                if (colecao.Count == 0)
                {
                    throw new Exception("Erro ao assinar documentos. Certificado não selecionado. Verifique se o certificado está instaldo ou conectado.");
                }
                X509Certificate2 cert = colecao[0];

                X509CertificateParser cp = new X509CertificateParser();
                Org.BouncyCastle.X509.X509Certificate[] chain = new Org.BouncyCastle.X509.X509Certificate[] { cp.ReadCertificate(cert.RawData) };
                IExternalSignature pks = new X509Certificate2Signature(cert, "SHA-256");
                // parametros de assinatura
                PdfSignatureAppearance appearance = stamper.SignatureAppearance;
                appearance.SetVisibleSignature(new iTextSharp.text.Rectangle(100, 100, 250, 150), reader.NumberOfPages, "Signature");
                appearance.Render = PdfSignatureAppearance.SignatureRender.NameAndDescription;
                // Assinatura
                MakeSignature.SignDetached(appearance, pks, chain, null, null, null, 0, CryptoStandard.Cms);

                // nao esquecer de fechar os streams
                stamper.Close();
            }
            finally
            {
                saida.Close();
                reader.Close();
            }
        }

        /// <summary>
        /// Same steps and same temp paths as SignDocumento, only with a differently named
        /// parameter.
        /// </summary>
        public void SignAudiometria(string nomeAudiometria)
        {
            PdfReader reader = new PdfReader("C:\\selbevan\\temp\\" + nomeAudiometria + ".pdf");
            FileStream saida = new FileStream("C:\\selbevan\\temp\\" + nomeAudiometria + "-assinado.pdf", FileMode.Create);
            try
            {
                PdfStamper stamper = PdfStamper.CreateSignature(reader, saida, '\0');

                if (Constante.usuario.getSubject().Length == 0)
                {
                    if (!selectedCertificate())
                    {
                        throw new Exception("Erro ao assinar documentos. Certificado não selecionado.");
                    }
                }
                X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);

                store.Open(OpenFlags.OpenExistingOnly);

                string subject = Constante.usuario.getSubject();
                X509Certificate2Collection certificados = store.Certificates;
                X509Certificate2Collection colecao = certificados.Find(X509FindType.FindBySubjectDistinguishedName, subject, false);

                if (colecao.Count == 0)
                {
                    throw new Exception("Erro ao assinar documentos. Certificado não selecionado. Verifique se o certificado está instaldo ou conectado.");
                }
                X509Certificate2 cert = colecao[0];

                X509CertificateParser cp = new X509CertificateParser();
                Org.BouncyCastle.X509.X509Certificate[] chain = new Org.BouncyCastle.X509.X509Certificate[] { cp.ReadCertificate(cert.RawData) };
                IExternalSignature pks = new X509Certificate2Signature(cert, "SHA-256");
                // parametros de assinatura
                PdfSignatureAppearance appearance = stamper.SignatureAppearance;
                appearance.SetVisibleSignature(new iTextSharp.text.Rectangle(100, 100, 250, 150), reader.NumberOfPages, "Signature");
                appearance.Render = PdfSignatureAppearance.SignatureRender.NameAndDescription;
                // Assinatura
                MakeSignature.SignDetached(appearance, pks, chain, null, null, null, 0, CryptoStandard.Cms);

                // nao esquecer de fechar os streams
                stamper.Close();
            }
            finally
            {
                saida.Close();
                reader.Close();
            }
        }
        /// <summary>
        /// Returns right after starting atualizaDados, because that method is async void and cannot
        /// be awaited here.
        /// </summary>
        private async void btnRefresh_ClickAsync(object sender, EventArgs e)
        {
            atualizaDados();
        }

        /// <summary>
        /// Posts the user's id to Prontuario/getProntuarioAssinar and rebuilds the grid from the
        /// reply's "value" array. HttpConnectException is shown to the user, while any other error
        /// goes only to the console and can leave the grid partly filled.
        /// </summary>
        private async void atualizaDados()
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                HttpConnect conn = new HttpConnect();
                conn.addPath("Prontuario/getProntuarioAssinar");
                conn.addParam("id", Constante.usuario.getId().ToString());

                JObject retorno = await conn.PostAsync();
                // If the reply has no "value" key, this token is null and the Count call below
                // throws, which ends up in the console-only catch.
                prontuarioList = retorno["value"];
                // Clearing before adding keeps a refresh from duplicating rows.
                DbGrid.Rows.Clear();
                for (var i = 0; i < prontuarioList.Count(); i++)
                {
                    // Argument order must match the column order: TIPO_REGISTRO lands in the Tipo
                    // column (index 6) and "Assinar" becomes the button text in column 7. A
                    // missing field gives null, and ToString on it throws, ending in the generic
                    // catch.
                    DbGrid.Rows.Add(prontuarioList[i]["ID"].ToString(), prontuarioList[i]["NUMERO"].ToString(), prontuarioList[i]["NOME_BENFICIARIO"].ToString(), prontuarioList[i]["EMPRESA"].ToString(), prontuarioList[i]["CODIGO_IPA"].ToString(), prontuarioList[i]["CLASSIFICACAO"].ToString(), prontuarioList[i]["TIPO_REGISTRO"].ToString(),  "Assinar");
                }
            }
            catch (HttpConnectException ex)
            {
                Alert.messagem("Atenção",ex.Message);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            // Reached after the awaited request and the loop, or after a caught error, so the wait
            // cursor always covers the whole load.
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Header clicks arrive with RowIndex -1 and are ignored.
        /// </summary>
        private async void DbGrid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex != -1)
            {
                // Index 7 is the ASSINAR_ASO button column; clicks on any other cell do nothing.
                if (e.ColumnIndex == 7)
                {
                    Cursor.Current = Cursors.WaitCursor;
                    try
                    {

                        //clear directory
                        DirectoryInfo di = new DirectoryInfo("C:\\selbevan\\temp");
                        // Emptying the folder first keeps files from an earlier click out of this
                        // run. If the folder does not exist, GetFiles throws and the user sees the
                        // message.
                        foreach (FileInfo file in di.GetFiles())
                        {
                            file.Delete();
                        }
                        // Cell 6 holds TIPO_REGISTRO: "P" signs two documents, and any other
                        // value, including null, takes the audiometry path.
                        var tipoRegistro = (string)DbGrid.Rows[e.RowIndex].Cells[6].Value;
                        if (tipoRegistro == "P")
                        {


                            // Cell 0 is the hidden ID column. For ID "42" this builds ASO-42.pdf
                            // and Prontuario-42.pdf, with URLs like
                            // urlServer/dados/arquivos/42/ASO-42.pdf.
                            var idProntuario = (string)DbGrid.Rows[e.RowIndex].Cells[0].Value;
                            var nomeAso = "ASO-" + idProntuario;
                            var nomeProntuario = "Prontuario-" + idProntuario;

                            var urlAso = HttpConnect.urlServer + "/dados/arquivos/" + idProntuario + "/" + nomeAso + ".pdf";
                            var urlProntuario = HttpConnect.urlServer + "/dados/arquivos/" + idProntuario + "/" + nomeProntuario + ".pdf";
                            using (var client = new WebClient())
                            {
                                // DownloadFile is synchronous, so the UI thread blocks until both
                                // files arrive.
                                client.DownloadFile(urlAso, "C:\\selbevan\\temp\\" + nomeAso + ".pdf");
                                client.DownloadFile(urlProntuario, "C:\\selbevan\\temp\\" + nomeProntuario + ".pdf");
                            }

                            // Both files are signed before any upload; if the second signing
                            // throws, nothing is sent.
                            SignDocumento(nomeAso);
                            SignDocumento(nomeProntuario);




                            // Sends the id and both signed files, under the keys "ASO" and
                            // "Prontuario".
                            HttpConnect conn = new HttpConnect();
                            conn.addPath("Prontuario/sendDocumentosAssinados");
                            conn.addParam("id", idProntuario);
                            conn.addFile("ASO", "C:\\selbevan\\temp\\" + nomeAso + "-assinado.pdf");
                            conn.addFile("Prontuario", "C:\\selbevan\\temp\\" + nomeProntuario + "-assinado.pdf");

                            // The success alert appears only after this call returns without
                            // throwing.
                            await conn.PostAsync();
                            Alert.messagem("Assinado", "Documentos assinados com Sucesso!");
                        }
                        else
                        {
                            // Single-document path: files come from /dados/audiometrias/<id>/ and
                            // the upload goes to Audiometria/sendDocumentosAssinados.
                            var idProntuario = (string)DbGrid.Rows[e.RowIndex].Cells[0].Value;
                            var nomeAudiometria = "Audiometria-" + idProntuario;

                            var urlAudiometria = HttpConnect.urlServer + "/dados/audiometrias/" + idProntuario + "/" + nomeAudiometria + ".pdf";
                            using (var client = new WebClient())
                            {
                                client.DownloadFile(urlAudiometria, "C:\\selbevan\\temp\\" + nomeAudiometria + ".pdf");
                            }

                            SignDocumento(nomeAudiometria);

                            HttpConnect conn = new HttpConnect();
                            conn.addPath("Audiometria/sendDocumentosAssinados");
                            conn.addParam("id", idProntuario);
                            conn.addFile("Audiometria", "C:\\selbevan\\temp\\" + nomeAudiometria + "-assinado.pdf");

                            await conn.PostAsync();
                            Alert.messagem("Assinado", "Documentos assinados com Sucesso!");

                        }
                        //clear directory
                        foreach (FileInfo file in di.GetFiles())
                        {
                            // Removes the originals and the -assinado copies once uploaded. Any
                            // earlier exception skips this, and the files stay until the next
                            // click clears them.
                            file.Delete();
                        }


                        // Reloads the list from the server so the grid shows its current state
                        // after the upload.
                        atualizaDados();
                    }
                    catch (HttpConnectException ex)
                    {
                        Alert.messagem("Atenção", ex.Message);
                    }
                    catch (Exception ex)
                    {
                        // Any other failure, such as a missing certificate, a download error or a
                        // signing error, is shown the same way.
                        Alert.messagem("Atenção", ex.Message);
                    }
                    // Restored whether the run succeeded or was caught above.
                    Cursor.Current = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Loads the list the first time the form is displayed.
        /// </summary>
        private void FrmProntuario_Shown(object sender, EventArgs e)
        {
            atualizaDados();   
        }

        /// <summary>
        /// Lets the user choose or change the certificate ahead of time, so signing does not have
        /// to prompt.
        /// </summary>
        private void btnSelectCertificate_Click(object sender, EventArgs e)
        {
            if (selectedCertificate())
            {
                Alert.messagem("Sucesso", "Certificado selecionado com sucesso!");
            }
            else
            {
                Alert.messagem("Atenção", "Certificado não selecionado.");
            }
        }

        /// <summary>
        /// Keeps only certificates that are time-valid now and, with validOnly true, pass
        /// validation. It then shows the Windows single-selection picker; cancelling returns an
        /// empty collection, giving false and leaving the stored subject unchanged.
        /// </summary>
        private bool selectedCertificate() {
            bool certificadoSelecionado = false;
            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);

            store.Open(OpenFlags.OpenExistingOnly);
            X509Certificate2Collection certificadosValidos = store.Certificates;
            X509Certificate2Collection validos = certificadosValidos.Find(X509FindType.FindByTimeValid, DateTime.Now, true);
            X509Certificate2Collection coleta = X509Certificate2UI.SelectFromCollection(validos, "Selecione o Certificado", "Selecione o certificado para assinar os documentos do Prontuário.", X509SelectionFlag.SingleSelection);

            if (coleta.Count > 0)
            {
                X509Certificate2 cert = coleta[0];
                certificadoSelecionado = true;
                // Only the subject text is kept. Signing later looks it up by distinguished name
                // and takes the first certificate carrying it.
                Constante.usuario.setSubject(cert.Subject);
                lblCertificadoSelecionado.Text = cert.Subject;
            }
            return certificadoSelecionado;
        }

        /// <summary>
        /// Closing the form ends the whole application rather than leaving it running in the tray.
        /// </summary>
        private void FrmProntuario_FormClosed(object sender, FormClosedEventArgs e)
        {
            Application.Exit();
        }
    }
}
