// Stand-in for the dealer's REST server (Configuration.ApiUrl), which cannot be reached from here.
// Every answer is computed from a JSON data file: --data <path>, default stubs/Api/data.json (beside
// this file).
// Start: dotnet run --project stubs/Api -- --urls http://127.0.0.1:5080
// and point the app at it: API_URL=http://127.0.0.1:5080/app/api/
using System.Collections.Concurrent;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

ApiServidor.Criar(args).Run();

public static class ApiServidor
{
    public static WebApplication Criar(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Logging.ClearProviders();
        builder.Services.ConfigureHttpJsonOptions(o =>
        {
            o.SerializerOptions.PropertyNamingPolicy = null;
            o.SerializerOptions.DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull;
        });
        var dados = JsonSerializer.Deserialize<Dados>(File.ReadAllText(builder.Configuration["data"] ?? Path.Combine(builder.Environment.ContentRootPath, "data.json")));
        var tokens = new ConcurrentDictionary<string, string>();

        var app = builder.Build();
        var api = app.MapGroup("/app/api");

        api.MapPost("Auth/", (Credencial credencial) =>
        {
            if (!dados.Usuarios.Any(u => u.Login == credencial.Login && u.Senha == credencial.Senha))
                return Results.Unauthorized();
            var token = Guid.NewGuid().ToString("N");
            tokens[token] = credencial.Login;
            return Results.Ok(new Dictionary<string, string> { ["token_type"] = "bearer", ["access_token"] = token });
        });

        var seguro = api.MapGroup("").AddEndpointFilter(async (context, next) =>
        {
            var header = context.HttpContext.Request.Headers.Authorization.ToString();
            var token = header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header.Substring(7).Trim() : string.Empty;
            return tokens.ContainsKey(token) ? await next(context) : Results.Unauthorized();
        });

        seguro.MapGet("EstoqueVeiculo/QtdNovos/", () => dados.Veiculos.Count);
        seguro.MapGet("EstoqueVeiculo/Modelo/", () => ContarModelos(dados, dados.Veiculos));
        seguro.MapGet("EstoqueVeiculo/Modelo/{cdModelo}/", (string cdModelo) =>
        {
            var modelo = dados.Modelos.FirstOrDefault(m => m.CDMODELOVEICULO == cdModelo);
            return dados.Veiculos.Where(v => v.CDMODELOVEICULO == cdModelo).Select(v => new
            {
                CDMODELOVEICULO = int.Parse(cdModelo),
                modelo?.DSMODELOVEICULO,
                v.NRCHASSI,
                v.DSIDESTADO,
                v.NRANOMODELO,
                dados.Lojas.First(l => l.CDEMPRESA == v.CDEMPRESA).DSEMPRESA,
                v.NMVENDEDOR,
                v.DSCOR,
                v.VLCOR
            }).ToList();
        });
        seguro.MapGet("EstoqueVeiculo/Empresa/", () => dados.Lojas.Select(l => new
        {
            l.CDEMPRESA,
            QTDVEICULO = dados.Veiculos.Count(v => v.CDEMPRESA == l.CDEMPRESA),
            l.DSEMPRESA,
            l.DSTIPOLOGRADOURO,
            l.DSLOGRADOURO,
            l.NRRESIDENCIA,
            l.DSBAIRRO,
            l.DSMUNICIPIO,
            l.SGUF
        }).ToList());
        seguro.MapGet("EstoqueVeiculo/Empresa/{cdEmpresa:int}/", (int cdEmpresa) =>
            ContarModelos(dados, dados.Veiculos.Where(v => v.CDEMPRESA == cdEmpresa).ToList()));

        seguro.MapGet("VendaVeiculo/", () =>
        {
            var hoje = DateTime.Today;
            var inicioTrimestre = new DateTime(hoje.Year, (hoje.Month - 1) / 3 * 3 + 1, 1);
            return new
            {
                Dia = Periodo(dados.Vendas.Where(v => v.Data == hoje)),
                Mes = Periodo(dados.Vendas.Where(v => v.Data.Year == hoje.Year && v.Data.Month == hoje.Month)),
                Trimestre = Periodo(dados.Vendas.Where(v => v.Data >= inicioTrimestre && v.Data <= hoje))
            };
        });

        seguro.MapPost("VendaVeiculo/Margem/", (Margem margem) =>
        {
            var inicio = DateTime.Parse(margem.DTINICIO, CultureInfo.InvariantCulture).Date;
            var fim = DateTime.Parse(margem.DTFIM, CultureInfo.InvariantCulture).Date;
            var vendas = dados.Vendas.Where(v => v.Data >= inicio && v.Data <= fim).ToList();
            if (vendas.Count == 0)
                return Results.NoContent();

            Func<Venda, string> chave = margem.TPAGRUPAMENTO switch
            {
                "EMPRESA" => v => dados.Lojas.First(l => l.CDEMPRESA == v.CDEMPRESA).DSEMPRESA,
                "MODELO" => v => dados.Modelos.First(m => m.CDMODELOVEICULO == v.CDMODELOVEICULO).DSMODELOVEICULO,
                "VENDEDOR" => v => v.NMVENDEDOR,
                _ => null
            };
            if (chave == null)
                return Results.BadRequest();

            var grupos = vendas.GroupBy(chave).Select(g => new Dictionary<string, object>
            {
                [margem.TPAGRUPAMENTO switch { "EMPRESA" => "DSEMPRESA", "MODELO" => "DSMODELOVEICULO", _ => "NMVENDEDOR" }] = g.Key,
                ["PCMARGEM"] = Percentual(g),
                ["QTVENDASTOTAL"] = g.Count()
            }).ToList();
            var lista = margem.TPAGRUPAMENTO switch { "EMPRESA" => "Empresa", "MODELO" => "Modelo", _ => "Vendedor" };
            return Results.Ok(new Dictionary<string, object>
            {
                ["PCMARGEMTOTAL"] = Percentual(vendas),
                ["QTVENDASTOTAL"] = vendas.Count,
                [lista] = grupos
            });
        });

        return app;
    }

    static List<object> ContarModelos(Dados dados, List<Veiculo> veiculos) =>
        veiculos.GroupBy(v => v.CDMODELOVEICULO).Select(g =>
        {
            var modelo = dados.Modelos.First(m => m.CDMODELOVEICULO == g.Key);
            return (object)new
            {
                modelo.CDMODELOVEICULO,
                modelo.CDMODELOPADRAO,
                modelo.DSMODELOVEICULO,
                QTDVEICULO = g.Count(),
                QTDDISPONIVEL = g.Count(v => v.DSIDESTADO == "Disponível"),
                QTDRESERVADO = g.Count(v => v.DSIDESTADO == "Reservado"),
                QTDDEMONSTRACAO = g.Count(v => v.DSIDESTADO == "Demonstração"),
                QTDTRANSITO = g.Count(v => v.DSIDESTADO == "Trânsito")
            };
        }).ToList();

    static object Periodo(IEnumerable<Venda> vendas)
    {
        var lista = vendas.ToList();
        return new { QTINSUMO = lista.Count, VLMARGEM = lista.Sum(v => v.VLMARGEM), PCMARGEM = Percentual(lista) };
    }

    static double Percentual(IEnumerable<Venda> vendas)
    {
        var preco = vendas.Sum(v => v.VLVENDA);
        return preco == 0 ? 0 : Math.Round(vendas.Sum(v => v.VLMARGEM) / preco * 100, 2);
    }

    public record Credencial(string Login, string Senha);
    public record Margem(string TPAGRUPAMENTO, string DTINICIO, string DTFIM);
    public record Usuario(string Login, string Senha);
    public record Loja(int CDEMPRESA, string DSEMPRESA, string DSTIPOLOGRADOURO, string DSLOGRADOURO, string NRRESIDENCIA, string DSBAIRRO, string DSMUNICIPIO, string SGUF);
    public record Modelo(string CDMODELOVEICULO, string CDMODELOPADRAO, string DSMODELOVEICULO);
    public record Veiculo(string NRCHASSI, string CDMODELOVEICULO, int CDEMPRESA, string DSIDESTADO, string NRANOMODELO, string DSCOR, string VLCOR, string NMVENDEDOR);
    public record Venda(int DIAS, int CDEMPRESA, string CDMODELOVEICULO, string NMVENDEDOR, double VLVENDA, double VLMARGEM)
    {
        // A sale's date is kept as days before today, so that every period has figures on any day.
        public DateTime Data => DateTime.Today.AddDays(-DIAS);
    }
    public record Dados(List<Usuario> Usuarios, List<Loja> Lojas, List<Modelo> Modelos, List<Veiculo> Veiculos, List<Venda> Vendas);
}
