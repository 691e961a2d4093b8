/*
 * Identifies the signing user by a numeric id and a certificate subject; the subject starts empty
 * until setSubject is called.
 */
namespace Assinatura_PDF.Classes
{
    public class Usuario
    {
        private int id;
        private string subject = "";

        public Usuario(int id)
        {
            this.id = id;
        }

        public int getId()
        {
            return id;
        }

        public string getSubject()
        {
            return subject;
        }

        public void setSubject(string subject)
        {
            this.subject = subject;
        }
    }
}
