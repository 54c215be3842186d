/*
 * Sets up, once for the whole run, everything outside the app that the app under test reaches, and
 * gives the tests helpers that drive its pages. The static constructor writes the data file and
 * points XDG_DATA_HOME at a temporary folder. It then starts the API on a free loopback port
 * behind a middleware that counts requests and can delay them, publishes the API address in
 * API_URL, and installs the dialog, connectivity and MessagingCenter hooks. Dialogs, alerts and
 * action sheets report into static queues and properties that Preparar partly resets, and the
 * assembly runs tests one at a time because they share this state.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DRAREZA.Api;
using DRAREZA.Model;
using DRAREZA.Services;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DRAREZA.Tests
{
    /// <summary>
    /// What a phone and the dealer's server give the app, once for the run: the platform stand-in,
    /// the API stand-in on 127.0.0.1 over a data file written here, SQLite in a temporary folder,
    /// and dialogs that record what they are asked and answer as a test says.
    /// </summary>
    public static class Ambiente
    {
        /// <summary>
        /// The JSON the API serves for the whole run: one user, two stores, two models, three
        /// vehicles and three sales. Only model 101 has a standard code. The tests treat DIAS as
        /// days before today, so the two sales at 0 fall on today and the one at 400 only enters
        /// ranges that reach that far back. Tests assert totals derived from these rows, so
        /// changing a row changes their expected texts.
        /// </summary>
        public const string Dados = @"{
  ""Usuarios"": [ { ""Login"": ""gerente"", ""Senha"": ""1234"" } ],
  ""Lojas"": [
    { ""CDEMPRESA"": 1, ""DSEMPRESA"": ""MATRIZ"", ""DSTIPOLOGRADOURO"": ""RUA"", ""DSLOGRADOURO"": ""A"", ""NRRESIDENCIA"": ""1"", ""DSBAIRRO"": ""CENTRO"", ""DSMUNICIPIO"": ""MARINGA"", ""SGUF"": ""PR"" },
    { ""CDEMPRESA"": 2, ""DSEMPRESA"": ""FILIAL SUL"", ""DSTIPOLOGRADOURO"": ""RUA"", ""DSLOGRADOURO"": ""B"", ""NRRESIDENCIA"": ""2"", ""DSBAIRRO"": ""SUL"", ""DSMUNICIPIO"": ""LONDRINA"", ""SGUF"": ""PR"" } ],
  ""Modelos"": [
    { ""CDMODELOVEICULO"": ""101"", ""CDMODELOPADRAO"": ""CG160"", ""DSMODELOVEICULO"": ""CG 160"" },
    { ""CDMODELOVEICULO"": ""102"", ""CDMODELOPADRAO"": null, ""DSMODELOVEICULO"": ""BIZ 125"" } ],
  ""Veiculos"": [
    { ""NRCHASSI"": ""CHASSI1"", ""CDMODELOVEICULO"": ""101"", ""CDEMPRESA"": 1, ""DSIDESTADO"": ""Disponível"", ""NRANOMODELO"": ""2026/2026"", ""DSCOR"": ""VERMELHA"", ""VLCOR"": ""#FF0000"" },
    { ""NRCHASSI"": ""CHASSI2"", ""CDMODELOVEICULO"": ""101"", ""CDEMPRESA"": 2, ""DSIDESTADO"": ""Reservado"", ""NRANOMODELO"": ""2025/2026"", ""DSCOR"": ""PRETA"", ""VLCOR"": ""#000000"", ""NMVENDEDOR"": ""ANA LIMA"" },
    { ""NRCHASSI"": ""CHASSI3"", ""CDMODELOVEICULO"": ""102"", ""CDEMPRESA"": 2, ""DSIDESTADO"": ""Trânsito"", ""NRANOMODELO"": ""2026/2027"", ""DSCOR"": ""AZUL"" } ],
  ""Vendas"": [
    { ""DIAS"": 0, ""CDEMPRESA"": 1, ""CDMODELOVEICULO"": ""101"", ""NMVENDEDOR"": ""ANA LIMA"", ""VLVENDA"": 1000, ""VLMARGEM"": 100 },
    { ""DIAS"": 0, ""CDEMPRESA"": 2, ""CDMODELOVEICULO"": ""102"", ""NMVENDEDOR"": ""RUI COSTA"", ""VLVENDA"": 3000, ""VLMARGEM"": 600 },
    { ""DIAS"": 400, ""CDEMPRESA"": 2, ""CDMODELOVEICULO"": ""101"", ""NMVENDEDOR"": ""RUI COSTA"", ""VLVENDA"": 2000, ""VLMARGEM"": 500 } ]
}";

        /// <summary>
        /// The app reads this object through CrossConnectivity.Current. IsConnected starts true, so
        /// the run begins online.
        /// </summary>
        class Conectividade : IConnectivity
        {
            public bool IsConnected { get; set; } = true;
        }

        /// <summary>
        /// Records toasts in arrival order and ignores the loading overlay. Every date prompt is
        /// answered at once as confirmed with ProximaData, so a test sets ProximaData before
        /// tapping a date.
        /// </summary>
        class Dialogos : IUserDialogs
        {
            public void Toast(string message, TimeSpan? dismissTimer = null) => Toasts.Enqueue(message);
            public void ShowLoading(string title = null) { }
            public void HideLoading() { }
            public void DatePrompt(DatePromptConfig config) => config.OnAction(new DatePromptResult(true, ProximaData));
        }

        /// <summary>
        /// One instance for the run, so the Conectado setter and CrossConnectivity.Current always
        /// act on the same object.
        /// </summary>
        static readonly Conectividade _conectividade = new Conectividade();
        /// <summary>
        /// Both MessagingCenter subscriptions are registered under this key, which lives for the
        /// run, so the handlers stay subscribed.
        /// </summary>
        static readonly object _assinante = new object();
        /// <summary>
        /// Incremented with Interlocked because the server middleware may handle several requests
        /// at once.
        /// </summary>
        static int _chamadas;

        /// <summary>
        /// Queues keep arrival order, so a test can compare the whole sequence of messages, as the
        /// thirteen-toast check does.
        /// </summary>
        public static ConcurrentQueue<string> Toasts { get; } = new ConcurrentQueue<string>();
        public static ConcurrentQueue<string> Alertas { get; } = new ConcurrentQueue<string>();
        /// <summary>
        /// Returned as the chosen button of every action sheet.
        /// </summary>
        public static string RespostaActionSheet { get; set; }
        public static DateTime ProximaData { get; set; }
        /// <summary>
        /// Tests read this before and after an action; an unchanged count means no HTTP request
        /// reached the API.
        /// </summary>
        public static int Chamadas => _chamadas;
        public static bool Conectado { set => _conectividade.IsConnected = value; }
        /// <summary>
        /// Requests whose body holds this text answer one second late.
        /// </summary>
        public static string Atrasar { get; set; }

        /// <summary>
        /// Runs once, on the first use of any member, so both test classes share one server, one
        /// folder and one set of hooks.
        /// </summary>
        static Ambiente()
        {
            // Each run gets its own temporary folder. XDG_DATA_HOME is set before anything opens
            // SQLite, so .NET on Linux resolves the per-user data folder, and with it the
            // database, inside this folder.
            var pasta = Directory.CreateTempSubdirectory("drareza-testes").FullName;
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", pasta);
            var dados = Path.Combine(pasta, "data.json");
            File.WriteAllText(dados, Dados);

            // Binding to port 0 lets the OS pick a free loopback port; the listener is stopped at
            // once so the API can bind that same port.
            var ouvinte = new TcpListener(IPAddress.Loopback, 0);
            ouvinte.Start();
            var porta = ((IPEndPoint)ouvinte.LocalEndpoint).Port;
            ouvinte.Stop();
            var api = ApiServidor.Criar(new[] { "--urls", $"http://127.0.0.1:{porta}", "--data", dados });
            // Every request passes here first. It is counted, and its body is buffered and read in
            // full, then rewound to position 0 so the API's own handler reads it from the start;
            // without EnableBuffering the body could not be rewound.
            api.Use(async (contexto, proximo) =>
            {
                Interlocked.Increment(ref _chamadas);
                contexto.Request.EnableBuffering();
                var corpo = await new StreamReader(contexto.Request.Body, leaveOpen: true).ReadToEndAsync();
                contexto.Request.Body.Position = 0;
                // Atrasar is matched against the raw body text, so a test can delay only the
                // request that carries one given date.
                if (Atrasar != null && corpo.Contains(Atrasar))
                    await Task.Delay(1000);
                await proximo();
            });
            // Blocks until the server listens, so the first request of the first test finds it.
            api.StartAsync().GetAwaiter().GetResult();
            Environment.SetEnvironmentVariable("API_URL", $"http://127.0.0.1:{porta}/app/api/");

            // The dealer's managers use their phones in Portuguese (Brazil).
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("pt-BR");
            Platform.Forms.Init();
            UserDialogs.Instance = new Dialogos();
            CrossConnectivity.Current = _conectividade;
            // Each DisplayAlert is recorded, and completes with false as if the cancel button had
            // been chosen, so the app's awaiting code goes on without a user.
            MessagingCenter.Subscribe<Page, AlertArguments>(_assinante, Page.AlertSignalName, (page, args) =>
            {
                Alertas.Enqueue(args.Message);
                args.SetResult(false);
            });
            // Action sheets complete with RespostaActionSheet, which is why the menu tests set
            // Cancelar or Sair before tapping.
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(_assinante, Page.ActionSheetSignalName, (page, args) => args.SetResult(RespostaActionSheet));
        }

        /// <summary>
        /// Each test starts online, with nothing stored and nothing recorded.
        /// </summary>
        public static void Preparar()
        {
            // RespostaActionSheet, ProximaData and Atrasar are not reset here and keep the last
            // values a test set, so a test that depends on them sets them itself.
            Conectado = true;
            while (Toasts.TryDequeue(out _)) { }
            while (Alertas.TryDequeue(out _)) { }
            // With no stored user, the app opens on the login page unless the test calls Entrar.
            using (var servico = new UsuarioService())
                servico.DeleteAll();
        }

        /// <summary>
        /// Logs in as the data file's user and stores it, as LoginViewModel does.
        /// </summary>
        public static void Entrar()
        {
            // Goes over HTTP to the running API and blocks on the result, then stores the returned
            // user with its token. Calling it twice stores two rows.
            var usuario = new ApiUsuario().Login(new UsuarioModel { Login = "gerente", Senha = "1234" }).Result.user;
            using (var servico = new UsuarioService())
                servico.Adicionar(usuario);
        }

        /// <summary>
        /// Creates and shows App on the Forms thread and returns it. App picks its first page from
        /// the users stored at that moment: one valid row leads home; none, two, or a refused one
        /// lead to login.
        /// </summary>
        public static App IniciarApp() => Platform.Forms.Run(() =>
        {
            var app = new App();
            Platform.Forms.Show(app);
            return app;
        });

        /// <summary>
        /// The cast throws if the main page is not a NavigationPage.
        /// </summary>
        public static Page NaFrente(App app) => Platform.Forms.Run(() => ((NavigationPage)app.MainPage).CurrentPage);

        /// <summary>
        /// Polls every 50 ms and fails the test once 15 seconds pass without the condition holding.
        /// The condition runs on the test thread, so it does its own marshalling, as Textos does.
        /// </summary>
        public static void Esperar(Func<bool> condicao)
        {
            var limite = DateTime.UtcNow.AddSeconds(15);
            while (!condicao())
            {
                Assert.True(DateTime.UtcNow < limite, "esperou 15 s em vão");
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// The visible elements under one, as a renderer would draw them: list rows through their
        /// ItemTemplate, the list header, the selected tab.
        /// </summary>
        public static IEnumerable<Element> Descendentes(Element elemento)
        {
            // A hidden element is skipped together with its whole subtree, since nothing under it
            // is drawn.
            if (elemento is VisualElement visual && !visual.IsVisible)
                yield break;
            yield return elemento;
            // Children are chosen as a renderer would: the header and rows for a ListView, the
            // content view for a ViewCell, and logical children otherwise.
            var filhos = new List<Element>();
            if (elemento is ListView lista)
            {
                if (lista.Header is Xamarin.Forms.View cabecalho)
                    filhos.Add(cabecalho);
                // Rows are not logical children, so one templated cell is taken per item in
                // ItemsSource; a null ItemsSource gives no rows.
                var total = lista.ItemsSource?.Cast<object>().Count() ?? 0;
                for (var i = 0; i < total; i++)
                    filhos.Add(lista.TemplatedItems[i]);
            }
            else if (elemento is ViewCell celula)
                filhos.Add(celula.View);
            else
                filhos.AddRange(((IElementController)elemento).LogicalChildren);
            // Depth-first, with a parent before its children and children in order. The Skip, Take
            // and IndexOf checks over Textos depend on this order.
            foreach (var filho in filhos.ToList())
                foreach (var descendente in Descendentes(filho))
                    yield return descendente;
        }

        /// <summary>
        /// Label texts in tree order, with nulls dropped and non-breaking spaces turned into plain
        /// ones. pt-BR currency puts a non-breaking space after R$, so this lets a test write "R$
        /// 700,00" with an ordinary space.
        /// </summary>
        public static List<string> Textos(Element elemento) =>
            Platform.Forms.Run(() => Descendentes(elemento).OfType<Label>().Select(l => l.Text?.Replace('\u00a0', ' ')).Where(t => t != null).ToList());

        /// <summary>
        /// Takes the first match in tree order. No match throws InvalidOperationException, which
        /// fails the test at once instead of after a wait.
        /// </summary>
        public static T Encontrar<T>(Element elemento, Func<T, bool> condicao = null) where T : Element =>
            Platform.Forms.Run(() => Descendentes(elemento).OfType<T>().First(e => condicao == null || condicao(e)));

        /// <summary>
        /// Taps a view the way a user does: through its own TapGestureRecognizer, or its nearest
        /// ancestor's.
        /// </summary>
        public static void Tocar(Element elemento) => Platform.Forms.Run(() =>
        {
            // Climbs parents until it reaches a view with a TapGestureRecognizer. If the root is
            // passed without one, Parent becomes null and the loop throws NullReferenceException.
            while (!(elemento is Xamarin.Forms.View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any()))
                elemento = elemento.Parent;
            var tocado = (Xamarin.Forms.View)elemento;
            // Only the first recognizer fires, with the view as sender.
            tocado.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(tocado);
        });

        /// <summary>
        /// Matches Label.Text exactly, without the space replacement that Textos does.
        /// </summary>
        public static void TocarTexto(Element raiz, string texto) => Tocar(Encontrar<Label>(raiz, l => l.Text == texto));

        /// <summary>
        /// Finds the button by its exact Text and raises its click through IButtonController on the
        /// Forms thread.
        /// </summary>
        public static void Clicar(Element raiz, string texto) => Platform.Forms.Run(() => ((IButtonController)Encontrar<Button>(raiz, b => b.Text == texto)).SendClicked());

        /// <summary>
        /// Sets Text on the Forms thread, where bindings to the view model pick it up as they would
        /// typed input.
        /// </summary>
        public static void Digitar(Element raiz, Func<Entry, bool> qual, string texto) => Platform.Forms.Run(() => { Encontrar(raiz, qual).Text = texto; });
    }
}
