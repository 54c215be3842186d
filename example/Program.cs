// The start here. On a phone, Xamarin.Forms' platform creates App and shows its MainPage; this
// console program does that platform's part on a terminal, and no more: it prints the page in
// front, numbers what can be typed into or tapped, and reads a line:
//   N       taps N            N=text  types text into Entry N
//   back    hardware back     (empty) prints the page again     quit  ends
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using Acr.UserDialogs;
using DRAREZA;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

// Starts the console platform and App, then repeats one pass per command: it answers any queued
// alerts and action sheets, prints the page in front through a new Tela, reads a line and runs
// that command on the main thread. The MessagingCenter handlers only queue dialogs, so every
// console read happens on this loop's thread. A dialog raised by a late continuation while the
// loop waits at ReadLine is therefore asked only after the next line is entered.
Console.OutputEncoding = Encoding.UTF8;
// Must come before App is built: it starts the main thread and sets Device.PlatformServices.
Platform.Forms.Init();
UserDialogs.Instance = new ConsoleUserDialogs();
var dialogos = new ConcurrentQueue<Action>();
// Any object works as the subscriber key; keeping it in a variable keeps the subscriptions alive.
var assinante = new object();
MessagingCenter.Subscribe<Page, AlertArguments>(assinante, Page.AlertSignalName, (page, args) => dialogos.Enqueue(() =>
{
    // Null buttons are dropped, so an alert with only a cancel text offers the single choice [1].
    var botoes = new[] { args.Accept, args.Cancel }.Where(b => b != null).ToList();
    var escolha = Escolher(args.Title, args.Message, botoes);
    // Only choosing the accept text gives true; choosing cancel, or a null answer when input has
    // ended, gives false.
    args.SetResult(args.Accept != null && escolha == args.Accept);
}));
MessagingCenter.Subscribe<Page, ActionSheetArguments>(assinante, Page.ActionSheetSignalName, (page, args) => dialogos.Enqueue(() =>
{
    // Listed as the custom buttons, then the destruction button, then cancel; the result is the
    // chosen text, or null once input has ended.
    var botoes = args.Buttons.Concat(new[] { args.Destruction, args.Cancel }).Where(b => b != null).ToList();
    args.SetResult(Escolher(args.Title, null, botoes));
}));

// Show enables the current MainPage and any later one, which DisplayAlert needs before it sends
// its message.
var app = Platform.Forms.Run(() =>
{
    var inicio = new App();
    Platform.Forms.Show(inicio);
    return inicio;
});
while (true)
{
    while (dialogos.TryDequeue(out var dialogo))
        dialogo();
    // A new Tela each pass restarts numbering at 1, so a typed number refers to the last printout.
    var tela = new Tela();
    Platform.Forms.Run(() => tela.Imprimir(app.MainPage));
    Console.Write("> ");
    var linha = Console.ReadLine();
    // Null means standard input has ended.
    if (linha == null || linha.Trim() == "quit")
        break;
    linha = linha.Trim();
    // For N=text the text is everything after the first '=', so 3=a=b sets Entry 3 to a=b; a
    // number that names an Entry falls through to the help text when typed without '='.
    if (linha == "back")
        Platform.Forms.Run(() => app.MainPage.SendBackButtonPressed());
    else if (linha.Contains('=') && int.TryParse(linha.Split('=')[0], out var n) && tela.Entradas.TryGetValue(n, out var entry))
        Platform.Forms.Run(() => { entry.Text = linha.Substring(linha.IndexOf('=') + 1); });
    else if (int.TryParse(linha, out n) && tela.Toques.TryGetValue(n, out var tocar))
        Platform.Forms.Run(tocar);
    else if (linha.Length > 0)
        Console.WriteLine("? N taps N, N=text types into Entry N, back, quit");
    // The pause lets work started by the command run on the main thread before the reprint; an
    // empty line reprints at once.
    if (linha.Length > 0)
        Thread.Sleep(700);
}

// Asks again until a number from 1 to the button count is typed; with three buttons, 0, 4 or x are
// ignored.
static string Escolher(string titulo, string mensagem, List<string> botoes)
{
    Console.WriteLine($"*** {titulo} {mensagem}".TrimEnd());
    for (var i = 0; i < botoes.Count; i++)
        Console.WriteLine($"  [{i + 1}] {botoes[i]}");
    while (true)
    {
        Console.Write("escolha> ");
        var linha = Console.ReadLine();
        if (linha == null)
            return null;
        if (int.TryParse(linha, out var i) && i >= 1 && i <= botoes.Count)
            return botoes[i - 1];
    }
}

/// <summary>
/// Entradas and Toques share one counter, so every number appears in only one of them.
/// </summary>
class Tela
{
    public Dictionary<int, Entry> Entradas { get; } = new Dictionary<int, Entry>();
    public Dictionary<int, Action> Toques { get; } = new Dictionary<int, Action>();
    int _numero;

    public void Imprimir(Page principal)
    {
        // Only the current page of a NavigationPage is printed; other pages are walked as they
        // are.
        var page = principal is NavigationPage nav ? nav.CurrentPage : principal;
        Console.WriteLine();
        Console.WriteLine($"===== {page.GetType().Name} =====");
        Percorrer(page, 0);
    }

    int Numerar(Action acao)
    {
        Toques[++_numero] = acao;
        return _numero;
    }

    /// <summary>
    /// Indents by two spaces per level.
    /// </summary>
    void Escrever(int nivel, string texto) => Console.WriteLine(new string(' ', nivel * 2) + texto);

    void Percorrer(Element elemento, int nivel)
    {
        // A hidden element is skipped together with its whole subtree.
        if (elemento is VisualElement visual && !visual.IsVisible)
            return;
        // Only the first tap recognizer counts. A tappable Label becomes a single line, while
        // other tappable views get a header line and their content one level deeper.
        if (elemento is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer toque)
        {
            var numero = Numerar(() => toque.SendTapped(view));
            if (view is Label rotulo)
            {
                // The hex color is the only place where the printout shows a label's color.
                Escrever(nivel, $"[{numero}] {rotulo.Text} (cor {rotulo.TextColor.ToHex()})");
                return;
            }
            Escrever(nivel, $"[{numero}] ({view.GetType().Name}{(view is Image img ? " " + img.Source : string.Empty)})");
            nivel++;
        }
        // The listed types end the walk here; every other element recurses into its logical
        // children at the same level.
        switch (elemento)
        {
            case Label label:
                if (!string.IsNullOrEmpty(label.Text))
                    Escrever(nivel, label.Text);
                return;
            case Entry entry:
                Entradas[++_numero] = entry;
                // A password shows one star per character; a null Text prints nothing after the
                // colon.
                Escrever(nivel, $"[{_numero}] {entry.Placeholder}: {(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text)}");
                return;
            case Button button:
                // Goes through IButtonController, as a platform renderer does, rather than
                // invoking the command directly.
                var numero = Numerar(() => ((IButtonController)button).SendClicked());
                Escrever(nivel, $"[{numero}] <{button.Text}>");
                return;
            case ListView lista:
                if (lista.Header is View cabecalho)
                    Percorrer(cabecalho, nivel);
                // A null ItemsSource counts as no items; each item prints a dash and then its
                // templated cell, one level deeper.
                var itens = lista.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
                for (var i = 0; i < itens.Count; i++)
                {
                    Escrever(nivel, "-");
                    Percorrer(lista.TemplatedItems[i], nivel + 1);
                }
                return;
            case ViewCell celula:
                Percorrer(celula.View, nivel);
                return;
        }
        foreach (var filho in ((IElementController)elemento).LogicalChildren.ToList())
            Percorrer(filho, nivel);
    }
}

/// <summary>
/// Toasts and loading titles are printed and the dismiss timer is ignored; HideLoading does
/// nothing.
/// </summary>
class ConsoleUserDialogs : IUserDialogs
{
    public void Toast(string message, TimeSpan? dismissTimer = null) => Console.WriteLine($"[toast] {message}");

    public void ShowLoading(string title = null) => Console.WriteLine($"[{title}]");

    public void HideLoading()
    {
    }

    public void DatePrompt(DatePromptConfig config)
    {
        while (true)
        {
            Console.Write($"Data dd/MM/yyyy ({config.MinimumDate:dd/MM/yyyy} a {config.MaximumDate:dd/MM/yyyy}; vazio: {config.CancelText})> ");
            var linha = Console.ReadLine();
            // An empty line, or the end of input, cancels: Ok is false and the date is
            // SelectedDate or today.
            if (string.IsNullOrWhiteSpace(linha))
            {
                config.OnAction(new DatePromptResult(false, config.SelectedDate ?? DateTime.Today));
                return;
            }
            // Only the exact dd/MM/yyyy form is accepted, and both bounds are inclusive and
            // compared by date only; anything else asks again.
            if (DateTime.TryParseExact(linha.Trim(), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var data)
                && (config.MinimumDate == null || data >= config.MinimumDate.Value.Date)
                && (config.MaximumDate == null || data <= config.MaximumDate.Value.Date))
            {
                config.OnAction(new DatePromptResult(true, data));
                return;
            }
        }
    }
}
