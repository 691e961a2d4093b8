/*
 * Shows a modal message box; MessageBox.Show takes the message first and the title second.
 */
using System.Windows.Forms;

namespace Assinatura_PDF.Classes
{
    public class Alert
    {
        public static void messagem(string titulo, string mensagem)
        {
            MessageBox.Show(mensagem, titulo);
        }
    }
}
