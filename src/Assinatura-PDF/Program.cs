/*
 * Prepares shared state through iniciar, then runs the main form's message loop until it exits.
 */
using Assinatura_PDF.Classes;
using System;
using System.Configuration;
using System.IO;
using System.Windows.Forms;

namespace Assinatura_PDF
{
    public static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            iniciar();
            Application.Run(new FrmProntuario());
        }

        public static void iniciar()
        {
            // int.Parse throws if the idUsuario setting is absent or not a number; each call
            // replaces the user, so its subject starts empty again.
            Constante.usuario = new Usuario(int.Parse(ConfigurationManager.AppSettings["idUsuario"]));
            Directory.CreateDirectory("C:\\selbevan\\temp");
        }
    }
}
