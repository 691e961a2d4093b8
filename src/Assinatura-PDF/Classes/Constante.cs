/*
 * Holds the current user in a static field, set by Program.iniciar.
 */
namespace Assinatura_PDF.Classes
{
    public class Constante
    {
        public static Usuario usuario;
    }
}
