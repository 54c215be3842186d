/*
 * Drives the app as a user would, one test per job, through the pages App shows. Taps, typing and
 * clicks go through Ambiente's helpers, and the checks read Label texts in drawing order once the
 * API's data has arrived. Home logs in and opens the app on its home page, and Abrir taps a row
 * and waits for the next page to come to the front; most tests chain these two. Every expected
 * number comes from the data file Ambiente writes.
 */
using System;
using System.Linq;
using System.Threading;
using DRAREZA.Services;
using DRAREZA.View.Estoque;
using DRAREZA.View.Home;
using DRAREZA.View.Login;
using DRAREZA.View.Register;
using DRAREZA.View.Venda;
using Xam.Plugin.TabView;
using Xamarin.Forms;
using Xunit;
using static DRAREZA.Tests.Ambiente;

namespace DRAREZA.Tests
{
    /// <summary>
    /// One test a job of the app, from App and its pages as a user goes through them.
    /// </summary>
    public class TrabalhosTests
    {
        public TrabalhosTests() => Preparar();

        /// <summary>
        /// Entrar stores a valid user before App starts, which sends App to MainPage instead of the
        /// login page.
        /// </summary>
        static App Home()
        {
            Entrar();
            var app = IniciarApp();
            Assert.IsType<MainPage>(NaFrente(app));
            return app;
        }

        /// <summary>
        /// Taps the label whose text equals linha and waits up to 15 s for another page to come to
        /// the front, then returns that page.
        /// </summary>
        static Page Abrir(App app, string linha)
        {
            var anterior = NaFrente(app);
            TocarTexto(anterior, linha);
            Esperar(() => NaFrente(app) != anterior);
            return NaFrente(app);
        }

        [Fact]
        public void Inicio_com_um_usuario_guardado_entra_de_novo_e_mostra_a_home()
        {
            Entrar();
            // The token from the login that Entrar made.
            var tokenAntigo = new UsuarioService().GetUserToken();

            var app = IniciarApp();

            Assert.IsType<MainPage>(NaFrente(app));
            var usuarios = new UsuarioService().GetAll().ToList();
            Assert.Single(usuarios);
            // At start App logs in again with the stored user and replaces its row, so there is
            // still one row, now with a new token.
            Assert.NotEqual(tokenAntigo, usuarios[0].AccessToken);
        }

        [Fact]
        public void Login_com_o_par_certo_guarda_o_usuario_e_mostra_a_home()
        {
            var app = IniciarApp();
            var login = NaFrente(app);
            Assert.IsType<LoginPage>(login);

            // Entries are told apart by their placeholder and by the password flag.
            Digitar(login, e => e.Placeholder == "Usuário", "gerente");
            Digitar(login, e => e.IsPassword, "1234");
            Clicar(login, "Entrar");

            // Login runs asynchronously; once home shows, the stored row is the account that was
            // typed.
            Esperar(() => NaFrente(app) is MainPage);
            Assert.Equal("gerente", new UsuarioService().GetAll().Single().Login);
        }

        [Fact]
        public void Cadastro_preenchido_avisa_e_volta_ao_login()
        {
            var app = IniciarApp();
            // With no user stored, the app starts on the login page, and registration is opened
            // from there.
            Clicar(NaFrente(app), "Criar usuário");
            Esperar(() => NaFrente(app) is RegisterPage);
            var cadastro = NaFrente(app);

            Digitar(cadastro, e => e.Placeholder == "Usuário", "novo");
            Digitar(cadastro, e => e.IsPassword, "segredo");
            Clicar(cadastro, "Cadastrar");

            Esperar(() => NaFrente(app) is LoginPage);
            // The success alert is the only one recorded, and answering it lets the app go back to
            // the login page.
            Assert.Equal(new[] { "Usuário criado com sucesso!" }, Alertas.ToArray());
        }

        [Fact]
        public void Home_mostra_vendas_margem_e_novos_e_abre_estoque_e_venda()
        {
            var app = Home();
            var home = NaFrente(app);

            // The stock count and the margin load separately, so both are awaited. The three
            // vehicles give "3 Unidades", and today's margin (100 + 600) / (1000 + 3000) gives
            // "17,5%".
            Esperar(() => Textos(home).Contains("3 Unidades") && Textos(home).Contains("17,5%"));
            var textos = Textos(home);
            // The two sales at DIAS 0 count for the day, the month and the quarter, and the one at
            // DIAS 400 counts for none. Each number label comes just before its caption.
            Assert.Equal(new[] { "2", "Vendas hoje", "2", "Vendas mês", "2", "Vendas trimestre" }, textos.Skip(textos.IndexOf("Vendas hoje") - 1).Take(6));
            Assert.Contains("17,5%", textos);

            Assert.IsType<EstoqueVeiculoPage>(Abrir(app, "Estoque"));
            // Back from stock to home before opening sales.
            Platform.Forms.Run(() => app.MainPage.SendBackButtonPressed());
            Assert.IsType<VendaPage>(Abrir(app, "Venda"));
        }

        [Fact]
        public void Estoque_lista_modelos_e_lojas_e_recolore_as_abas()
        {
            var app = Home();
            var estoque = Abrir(app, "Estoque");

            // The model rows and the total come from separate calls, hence the two conditions.
            Esperar(() => Textos(estoque).Contains("BIZ 125") && Textos(estoque).Contains("3 Unidades"));
            var textos = Textos(estoque);
            Assert.Contains("3 Unidades", textos);
            // CG 160 has CHASSI1 available and CHASSI2 reserved, and no vehicle in the other two
            // states.
            Assert.Equal(new[] { "CG 160", "2 Unidades", "1 Disponíveis", "1 Reservado", "0 Desmonstração", "0 Trânsito" },
                textos.SkipWhile(t => t != "CG 160").Take(6));

            var abas = Encontrar<TabViewControl>(estoque);
            // Store names are title-cased. Filial Sul holds CHASSI2 and CHASSI3, hence 2.
            TocarTexto(abas, "LOJA");
            Esperar(() => Textos(estoque).Contains("Filial Sul"));
            textos = Textos(estoque);
            Assert.Equal(new[] { "Nome da Loja", "Filial Sul", "Qtd. de veículos", "2" }, textos.Skip(textos.IndexOf("Filial Sul") - 1).Take(4));
            // Header colours are read on the Forms thread, in tab order, after LOJA was chosen.
            Assert.Equal(new[] { Color.FromHex("#999999"), Color.FromHex("#333333") }, Platform.Forms.Run(() => abas.ItemSource.Select(a => a.HeaderTextColor).ToArray()));
        }

        [Fact]
        public void Detalhe_do_modelo_lista_os_veiculos()
        {
            var app = Home();
            var estoque = Abrir(app, "Estoque");
            Esperar(() => Textos(estoque).Contains("CG 160"));

            var detalhe = Abrir(app, "CG 160");

            Esperar(() => Textos(detalhe).Contains("CHASSI2"));
            var textos = Textos(detalhe);
            // Fourteen labels of the CHASSI2 card, from the "Modelo" caption on. Seller and colour
            // are title-cased; state and year appear as stored. CHASSI3 belongs to model 102, so
            // it is not listed.
            Assert.Equal(new[] { "Modelo", "CG 160", "Chassi", "CHASSI2", "Loja", "Filial Sul", "Reservado por", "Ana Lima", "Status", "Reservado", "Modelo/Fabricação", "2025/2026", "Cor", "Preta" },
                textos.Skip(textos.IndexOf("CHASSI2") - 3).Take(14));
            Assert.DoesNotContain("CHASSI3", textos);
        }

        [Fact]
        public void Modelos_da_loja_listam_a_loja_e_abrem_o_detalhe()
        {
            var app = Home();
            var estoque = Abrir(app, "Estoque");
            TocarTexto(Encontrar<TabViewControl>(estoque), "LOJA");
            Esperar(() => Textos(estoque).Contains("Filial Sul"));

            var loja = Abrir(app, "Filial Sul");

            Esperar(() => Textos(loja).Contains("BIZ 125"));
            var textos = Textos(loja);
            // The store name is the first label drawn.
            Assert.Equal("Filial Sul", textos[0]);
            // In Filial Sul, CG 160 has only the reserved CHASSI2, so 1 unit and 0 available. BIZ
            // 125 then opens the detail holding CHASSI3.
            Assert.Equal(new[] { "CG 160", "1 Unidades", "0 Disponíveis", "1 Reservado" }, textos.SkipWhile(t => t != "CG 160").Take(4));
            var detalhe = Abrir(app, "BIZ 125");
            Esperar(() => Textos(detalhe).Contains("CHASSI3"));
        }

        [Fact]
        public void Venda_mostra_margens_e_linhas_por_aba_e_a_lista_vazia()
        {
            var app = Home();
            var venda = Abrir(app, "Venda");
            var abas = Encontrar<TabViewControl>(venda);

            // Today's two sales give a margin of 100 + 600 = 700 on 4000 sold, so 17,5%.
            Esperar(() => Textos(venda).Contains("Filial Sul") && Textos(venda).Contains(" - 17,5%"));
            var textos = Textos(venda);
            Assert.Equal(new[] { "hoje", "R$ 700,00", " - 17,5%" }, textos.SkipWhile(t => t != "hoje").Take(3));
            Assert.Equal(new[] { "Margem Total", "17,5%", "Qt. Vendas Total", "2 Veículos" }, textos.Skip(textos.IndexOf("17,5%") - 1).Take(4));
            // Filial Sul alone sold 3000 with a margin of 600, so 20% from one sale.
            Assert.Equal(new[] { "Margem Total", "20%", "Qtd. de vendas", "1", "Filial Sul" }, textos.Skip(textos.IndexOf("Filial Sul") - 4).Take(5));

            TocarTexto(abas, "MODELO");
            Esperar(() => Textos(venda).Contains("BIZ 125"));
            textos = Textos(venda);
            // The MODELO tab puts CG 160 at 100 / 1000, so 10%.
            Assert.Equal(new[] { "10%", "Qtd. de vendas", "1", "CG 160" }, textos.Skip(textos.IndexOf("CG 160") - 3).Take(4));

            TocarTexto(abas, "VENDEDOR");
            Esperar(() => Textos(venda).Contains("Rui Costa"));
            textos = Textos(venda);
            // That seller's sale today gives 600 / 3000, so 20% over one vehicle; the 400-day-old
            // sale is not counted.
            Assert.Equal(new[] { "20%", "Qt. Vendas Total", "1 Veículos", "Rui Costa" }, textos.Skip(textos.IndexOf("Rui Costa") - 3).Take(4));

            // Each prompt answers with ProximaData. The first tap moves the first label showing
            // today to 20 days back, and the second tap moves the remaining one to 10 days back.
            // No sale falls between them, so the list is empty.
            ProximaData = DateTime.Today.AddDays(-20);
            Tocar(Encontrar<Label>(venda, l => l.Text == DateTime.Today.ToString("dd/MM/yyyy")));
            ProximaData = DateTime.Today.AddDays(-10);
            Tocar(Encontrar<Label>(venda, l => l.Text == DateTime.Today.ToString("dd/MM/yyyy")));

            Esperar(() => Textos(venda).Contains("Desculpe, mas a lista está vazia."));
            Assert.DoesNotContain("Rui Costa", Textos(venda));

            // An older range that answers after the newer one leaves the newer one's rows.
            Atrasar = string.Format("{0:s}", DateTime.Today.AddDays(-15));
            // The first tap asks for 15 to 10 days back, and that request is delayed. The second
            // moves the same label to 401 days back, so its request reaches the sale at DIAS 400
            // and answers first.
            ProximaData = DateTime.Today.AddDays(-15);
            Tocar(Encontrar<Label>(venda, l => l.Text == DateTime.Today.AddDays(-20).ToString("dd/MM/yyyy")));
            ProximaData = DateTime.Today.AddDays(-401);
            Tocar(Encontrar<Label>(venda, l => l.Text == DateTime.Today.AddDays(-15).ToString("dd/MM/yyyy")));
            Esperar(() => Textos(venda).Contains("Rui Costa"));
            // Waits past the one-second delay, so the late, empty answer has arrived before the
            // final check.
            Thread.Sleep(1500);
            Atrasar = null;
            Assert.Contains("Rui Costa", Textos(venda));
        }

        [Fact]
        public void Menu_do_usuario_sair_apaga_os_usuarios_e_mostra_o_login()
        {
            var app = Home();
            // The action sheet will answer Sair.
            RespostaActionSheet = "Sair";

            Tocar(Encontrar<Image>(NaFrente(app), i => i.Source is FileImageSource f && f.File == "ic_user.png"));

            Esperar(() => NaFrente(app) is LoginPage);
            Assert.Empty(new UsuarioService().GetAll());
        }

        [Fact]
        public void Voltar_pela_seta_fecha_a_pagina_da_frente()
        {
            var app = Home();
            var estoque = Abrir(app, "Estoque");

            // Tapping the back arrow on the stock page should bring the home page back to the
            // front.
            Tocar(Encontrar<Image>(estoque, i => i.Source is FileImageSource f && f.File == "ic_back_page.png"));

            Esperar(() => NaFrente(app) is MainPage);
        }
    }
}
