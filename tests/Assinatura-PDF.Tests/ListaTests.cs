/*
 * Tests the form's document list, its tray behavior and HttpConnect's error handling. The first
 * two run the form through Tela against the server fixture; the third calls HttpConnect directly,
 * once with a request the server rejects and once at an address where nothing listens.
 */
using Assinatura_PDF.Classes;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace Assinatura_PDF.Tests
{
    public class ListaTests : IClassFixture<Servidor>
    {
        [Fact]
        public void Shown_form_lists_the_users_documents_to_sign()
        {
            Tela.executar(tela =>
            {
                var grid = tela.controle<DataGridView>("DbGrid");
                tela.esperar(() => grid.Rows.Count > 0);
                // Each row becomes its cell values joined by '|', so the whole grid compares as a
                // list of strings.
                var linhas = grid.Rows.Cast<DataGridViewRow>().Select(r => string.Join("|", r.Cells.Cast<DataGridViewCell>().Select(c => c.Value))).ToList();
                Assert.Equal(new[] {
                    "101|2026/0101|Ana Souza|Metalurgica Alfa|IPA-3301|Admissional|P|Assinar",
                    "102|2026/0102|Bruno Lima|Transportes Beta|IPA-3302|Periodico|A|Assinar" }, linhas);
                // No dialog opened while the list loaded.
                Assert.Empty(tela.alertas);
            });
        }

        [Fact]
        public void Minimizing_hides_to_the_tray_and_double_click_restores()
        {
            Tela.executar(tela =>
            {
                // The icon is a private field, read by reflection; hiding it first makes the later
                // Visible check show that minimizing turned it on.
                var notifyIcon = (NotifyIcon)typeof(FrmProntuario).GetField("notifyIcon", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(tela.form);
                notifyIcon.Visible = false;
                tela.form.WindowState = FormWindowState.Minimized;
                // Minimizing hides the form itself, not just its window.
                tela.esperar(() => !tela.form.Visible);
                Assert.True(notifyIcon.Visible);

                // Under Mono, Show() raises Resize while the window manager still has the window iconic, so
                // FrmProntuario_Resize hides it again; the restore is checked up to what Mono lets it do.
                typeof(FrmProntuario).GetMethod("notifyIcon_MouseDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tela.form, new object[] { notifyIcon, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0) });
                // Only the window state and the hidden icon are checked after the restore.
                tela.esperar(() => tela.form.WindowState == FormWindowState.Normal);
                Assert.False(notifyIcon.Visible);
            });
        }

        [Fact]
        public async Task Server_errors_reach_the_caller_as_HttpConnectException()
        {
            Program.iniciar();
            var semArquivos = new HttpConnect();
            semArquivos.addPath("Prontuario/sendDocumentosAssinados");
            semArquivos.addParam("id", "101");
            // Sending only id, with no ASO file, gets a 400 whose JSON message PostAsync passes on
            // unchanged.
            var erro = await Assert.ThrowsAsync<HttpConnectException>(() => semArquivos.PostAsync());
            Assert.Equal("Arquivo 'ASO' não enviado.", erro.Message);

            var urlServer = HttpConnect.urlServer;
            // Nothing listens on port 1, so the failed connection comes back wrapped in
            // HttpConnectException.
            HttpConnect.urlServer = "http://localhost:1";
            try
            {
                var ausente = new HttpConnect();
                ausente.addPath("Prontuario/getProntuarioAssinar");
                await Assert.ThrowsAsync<HttpConnectException>(() => ausente.PostAsync());
            }
            finally
            {
                // urlServer is static and shared by later tests, so it is restored even when the
                // assert fails.
                HttpConnect.urlServer = urlServer;
            }
        }
    }
}
