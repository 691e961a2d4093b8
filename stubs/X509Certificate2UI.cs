// Stand-in of the Windows certificate dialog (X509Certificate2UI of System.Security), which Mono does
// not implement: a small modal form with the given title and message, the certificates listed by
// subject, OK and Cancel. Compiled into the program only off Windows (see Assinatura-PDF.csproj).
using System.Windows.Forms;

namespace System.Security.Cryptography.X509Certificates
{
    public enum X509SelectionFlag
    {
        SingleSelection
    }

    public static class X509Certificate2UI
    {
        /// <summary>
        /// selectionFlag is ignored and one certificate at most comes back. The Windows dialog also
        /// honours MultiSelection.
        /// </summary>
        public static X509Certificate2Collection SelectFromCollection(X509Certificate2Collection certificates, string title, string message, X509SelectionFlag selectionFlag)
        {
            X509Certificate2Collection escolhidos = new X509Certificate2Collection();
            using (Form janela = new Form { Text = title, Width = 520, Height = 300, StartPosition = FormStartPosition.CenterScreen })
            {
                ListBox lista = new ListBox { Dock = DockStyle.Fill };
                FlowLayoutPanel botoes = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 35, FlowDirection = FlowDirection.RightToLeft };
                Button cancelar = new Button { Text = "Cancelar", DialogResult = DialogResult.Cancel };
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
                botoes.Controls.AddRange(new Control[] { cancelar, ok });
                janela.Controls.AddRange(new Control[] { lista, botoes, new Label { Text = message, Dock = DockStyle.Top, Height = 30 } });
                janela.AcceptButton = ok;
                janela.CancelButton = cancelar;
                foreach (X509Certificate2 certificado in certificates)
                {
                    lista.Items.Add(certificado.Subject);
                }
                if (janela.ShowDialog() == DialogResult.OK && lista.SelectedIndex >= 0)
                {
                    escolhidos.Add(certificates[lista.SelectedIndex]);
                }
            }
            return escolhidos;
        }
    }
}
