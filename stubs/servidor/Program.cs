// Stand-in of the Selbevan web server, which this machine lacks: a plain ASP.NET Core program.
// It lists the documents waiting for a user's signature from dados/prontuarios.json, serves their
// PDFs from dados/, and stores the signed files that come back beside the originals. The pending
// list lives in memory: each start begins from the data file again.
using System.Text.Json.Nodes;
using Microsoft.Extensions.FileProviders;

var app = WebApplication.CreateBuilder(args).Build();
var dados = Path.Combine(app.Environment.ContentRootPath, "dados");
var pendentes = JsonNode.Parse(File.ReadAllText(Path.Combine(dados, "prontuarios.json"))).AsArray();

app.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(dados), RequestPath = "/dados" });

app.MapPost("/Prontuario/getProntuarioAssinar", async (HttpRequest request) =>
{
    var form = await request.ReadFormAsync();
    var linhas = pendentes.Where(linha => linha["USUARIO"].ToString() == form["id"]).Select(linha => linha.DeepClone());
    return Results.Json(new { value = linhas });
});

async Task<IResult> receberAssinados(HttpRequest request, string pasta, params string[] campos)
{
    var form = await request.ReadFormAsync();
    string id = form["id"];
    var linha = pendentes.FirstOrDefault(linha => linha["ID"].ToString() == id);
    if (linha == null)
    {
        return Results.Json(new { message = "Registro '" + id + "' não encontrado." }, statusCode: 400);
    }
    var faltando = campos.FirstOrDefault(campo => form.Files[campo] == null);
    if (faltando != null)
    {
        return Results.Json(new { message = "Arquivo '" + faltando + "' não enviado." }, statusCode: 400);
    }
    foreach (var campo in campos)
    {
        using var destino = File.Create(Path.Combine(dados, pasta, id, campo + "-" + id + "-assinado.pdf"));
        await form.Files[campo].CopyToAsync(destino);
    }
    pendentes.Remove(linha);
    return Results.Json(new { value = "Documentos recebidos." });
}

app.MapPost("/Prontuario/sendDocumentosAssinados", (HttpRequest request) => receberAssinados(request, "arquivos", "ASO", "Prontuario"));
app.MapPost("/Audiometria/sendDocumentosAssinados", (HttpRequest request) => receberAssinados(request, "audiometrias", "Audiometria"));

app.Run(app.Configuration["urls"] ?? "http://localhost:8080");
