using Assinatura_PDF.Classes;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Assinatura_PDF.Tests
{
    // The server stand-in of stubs/servidor, started afresh for each test class that needs it.
    public class Servidor : IDisposable
    {
        /// <summary>
        /// Assumes the tests run from
        /// tests/Assinatura-PDF.Tests/bin/&lt;config&gt;/&lt;framework&gt;/. Five levels up is the
        /// repository root.
        /// </summary>
        public static readonly string pasta = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/servidor"));
        private readonly Process processo;

        public Servidor()
        {
            // First() throws when the server has not been built.
            var dll = Directory.GetFiles(Path.Combine(pasta, "bin"), "servidor.dll", SearchOption.AllDirectories).First();
            // The server finds dados/ under its content root, which defaults to this working
            // directory.
            var inicio = new ProcessStartInfo("dotnet", "\"" + dll + "\"") { WorkingDirectory = pasta, UseShellExecute = false };
            // Only warnings and errors reach the test output.
            inicio.EnvironmentVariables["Logging__LogLevel__Default"] = "Warning";
            processo = Process.Start(inicio);
            // Polls port 8080, the server's default, for up to 60 s. After that the filter lets
            // the SocketException end the fixture.
            var fim = DateTime.Now.AddSeconds(60);
            while (true)
            {
                try
                {
                    using (new TcpClient("localhost", 8080)) return;
                }
                catch (SocketException) when (DateTime.Now < fim)
                {
                    Thread.Sleep(200);
                }
            }
        }

        public void Dispose()
        {
            // Kill ends the server, and with it the in-memory pending list, so the next class
            // starts from the data file.
            processo.Kill();
            processo.WaitForExit();
        }
    }

    // Drives the form as a user would: runs its message loop and answers the modal dialogs it opens.
    public class Tela : IDisposable
    {
        public readonly FrmProntuario form;
        public readonly List<string> alertas = new List<string>();
        /// <summary>
        /// When false, the certificate dialog is answered with Cancel.
        /// </summary>
        public bool escolherCertificado = true;
        /// <summary>
        /// A Forms timer ticks only while this thread pumps messages, i.e. in esperar or during a
        /// modal dialog.
        /// </summary>
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };

        private Tela()
        {
            // Every form starts with a fresh user, whatever the previous test chose.
            Program.iniciar();
            form = new FrmProntuario();
            timer.Tick += responderDialogos;
            timer.Start();
            // Show, not ShowDialog, so the test keeps running and pumps messages itself through
            // esperar.
            form.Show();
        }

        // Under Mono the forms' async continuations go back to the thread that made the first control of
        // the process, as in the program, where one thread runs them all. xunit moves the tests between
        // threads, so each test drives its form on this one thread.
        private static readonly BlockingCollection<Action> fila = new BlockingCollection<Action>();

        static Tela()
        {
            // Background, so a pending queue never keeps the test process alive. STA because
            // WinForms needs it.
            var thread = new Thread(() => { foreach (var acao in fila.GetConsumingEnumerable()) acao(); }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        public static void executar(Action<Tela> teste)
        {
            ExceptionDispatchInfo erro = null;
            using (var fim = new ManualResetEventSlim())
            {
                fila.Add(() =>
                {
                    try
                    {
                        using (var tela = new Tela()) teste(tela);
                    }
                    catch (Exception ex)
                    {
                        // Captured so the failure is rethrown on the xunit thread with its
                        // original stack.
                        erro = ExceptionDispatchInfo.Capture(ex);
                    }
                    fim.Set();
                });
                // No timeout here; esperar's 60 s limit bounds every wait inside a test.
                fim.Wait();
            }
            erro?.Throw();
        }

        public T controle<T>(string nome) where T : Control
        {
            // Looks only at direct children. An unknown name gives null, not an exception.
            return (T)form.Controls[nome];
        }

        public void esperar(Func<bool> condicao)
        {
            var fim = DateTime.Now.AddSeconds(60);
            while (!condicao())
            {
                // Fails after 60 s and lists the alerts seen, which usually tell why.
                Assert.True(DateTime.Now < fim, "tempo esgotado; alertas: " + string.Join(", ", alertas));
                // Runs the message loop, so the timer and the form's async continuations can
                // proceed.
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        private void responderDialogos(object sender, EventArgs e)
        {
            // ToList copies the list first, because closing a dialog changes OpenForms while it is
            // being enumerated.
            foreach (Form dialogo in Application.OpenForms.Cast<Form>().Where(f => f != form && f.Visible).ToList())
            {
                if (dialogo.Text == "Selecione o Certificado")
                {
                    var lista = dialogo.Controls.OfType<ListBox>().First();
                    // FindIndex gives -1 when the certificate is absent. Nothing is then selected,
                    // so even OK returns an empty collection.
                    lista.SelectedIndex = lista.Items.Cast<string>().ToList().FindIndex(s => s.Contains("CN=Medico Teste Selbevan"));
                    // Setting DialogResult on a modal form closes it.
                    dialogo.DialogResult = escolherCertificado ? DialogResult.OK : DialogResult.Cancel;
                }
                else
                {
                    // Any other dialog is taken as an alert and recorded by its caption, which
                    // Alert sets from the title.
                    alertas.Add(dialogo.Text);
                    dialogo.Close();
                }
            }
        }

        // The form is hidden, not closed: closing it ends the program (Application.Exit), and with it the
        // message loop of the tests that follow.
        public void Dispose()
        {
            timer.Dispose();
            form.Hide();
        }
    }
}
