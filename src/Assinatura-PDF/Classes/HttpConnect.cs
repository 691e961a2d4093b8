/*
 * Builds a multipart POST to the configured server and returns its JSON reply. A caller sets the
 * route with addPath, adds text fields with addParam and file fields with addFile, then awaits
 * PostAsync, which reads each file into memory, posts everything to urlServer plus "/" plus path,
 * and parses the body. Connection failures and non-success statuses both surface as
 * HttpConnectException, carrying the server's JSON message when it sends one.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace Assinatura_PDF.Classes
{
    public class HttpConnect
    {
        /// <summary>
        /// Read once from the app settings; being public and writable, a new value redirects every
        /// later request.
        /// </summary>
        public static string urlServer = ConfigurationManager.AppSettings["urlServer"];
        private string path;
        private Dictionary<string, string> parametros = new Dictionary<string, string>();
        private Dictionary<string, string> arquivos = new Dictionary<string, string>();

        public void addPath(string path)
        {
            this.path = path;
        }

        public void addParam(string nome, string valor)
        {
            // Assignment by key, so adding the same name twice keeps only the last value.
            parametros[nome] = valor;
        }

        public void addFile(string campo, string arquivo)
        {
            arquivos[campo] = arquivo;
        }

        public async Task<JObject> PostAsync()
        {
            using (var client = new HttpClient())
            using (var conteudo = new MultipartFormDataContent())
            {
                foreach (var parametro in parametros)
                {
                    conteudo.Add(new StringContent(parametro.Value), parametro.Key);
                }
                foreach (var arquivo in arquivos)
                {
                    // Each file is read whole from disk; the part's filename is the path's last
                    // segment, e.g. C:\a\b.pdf is sent as b.pdf.
                    conteudo.Add(new ByteArrayContent(File.ReadAllBytes(arquivo.Value)), arquivo.Key, Path.GetFileName(arquivo.Value));
                }

                HttpResponseMessage resposta;
                string texto;
                try
                {
                    resposta = await client.PostAsync(urlServer + "/" + path, conteudo);
                    texto = await resposta.Content.ReadAsStringAsync();
                }
                catch (HttpRequestException ex)
                {
                    throw new HttpConnectException("Não foi possível conectar ao servidor " + urlServer + ". " + ex.Message);
                }

                if (!resposta.IsSuccessStatusCode)
                {
                    // Only a body starting with '{' is parsed; with no message field the cast
                    // gives null, so a 500 reply reads "Erro 500 no servidor.".
                    string mensagem = texto.StartsWith("{") ? (string)JObject.Parse(texto)["message"] : null;
                    throw new HttpConnectException(mensagem ?? "Erro " + (int)resposta.StatusCode + " no servidor.");
                }
                // A success body that is not JSON makes JObject.Parse throw its own exception, not
                // HttpConnectException.
                return JObject.Parse(texto);
            }
        }
    }
}
