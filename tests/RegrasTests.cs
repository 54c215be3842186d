/*
 * Checks the app's rules one at a time against the shared environment: which first page App picks,
 * and what each API client returns without a token or without data. It also covers what the
 * screens and commands do offline or with empty fields, storage through UsuarioService, and the
 * formatting helpers and model properties the pages show. Each test gets a new instance whose
 * constructor calls Preparar, so it starts online with no stored user, and tests that need a token
 * call Entrar first. Several checks compare Chamadas before and after to prove that a path never
 * reached the server.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using DRAREZA.Api;
using DRAREZA.Converters;
using DRAREZA.Enum;
using DRAREZA.Extensions;
using DRAREZA.Model;
using DRAREZA.Model.VendaCarrosel;
using DRAREZA.Services;
using DRAREZA.Validadores.EnumValidadores;
using DRAREZA.View.Estoque;
using DRAREZA.View.Home;
using DRAREZA.View.Login;
using DRAREZA.View.Venda;
using DRAREZA.ViewModel.Login;
using DRAREZA.ViewModel.Register;
using Xamarin.Forms;
using Xunit;
using static DRAREZA.Tests.Ambiente;

namespace DRAREZA.Tests
{
    /// <summary>
    /// The rules, branches and error paths that the jobs rest on.
    /// </summary>
    public class RegrasTests
    {
        /// <summary>
        /// The toast every screen shows when CrossConnectivity reports no connection.
        /// </summary>
        const string SemConexao = "Sem conexão com a Internet!";

        public RegrasTests() => Preparar();

        [Fact]
        public void Inicio_vai_ao_login_com_dois_usuarios_guardados_ou_com_o_login_recusado()
        {
            // Two stored rows, even both valid, send App to the login page.
            Entrar();
            Entrar();
            Assert.IsType<LoginPage>(NaFrente(IniciarApp()));

            // Clears both rows so the refused user is the only one stored.
            Preparar();
            new UsuarioService().Adicionar(new UsuarioModel { Login = "gerente", Senha = "errada" });
            Assert.IsType<LoginPage>(NaFrente(IniciarApp()));
        }

        [Fact]
        public async Task Cada_chamada_sem_token_devolve_o_401_e_o_modelo_vazio()
        {
            // No Entrar here: Preparar left no stored user, so each client sends its request
            // without a token.
            var estoque = new ApiEstoque();
            var novos = await estoque.BuscarNumeroDeVeiculosNovos();
            var modelos = await estoque.BuscarModelos();
            var veiculos = await estoque.BuscarModelo("101");
            var lojas = await estoque.BuscarLojas();
            var daLoja = await estoque.BuscarModelosDaLoja(1);
            var carrosel = await new ApiVeiculo().BuscarNumerosDeVendaDeVeiculo();
            var margem = await new ApiVeiculo().BuscarMargem(new Margem { TPAGRUPAMENTO = "EMPRESA", DTINICIO = "2026-01-01T00:00:00", DTFIM = "2026-12-31T00:00:00" });
            var login = await new ApiUsuario().Login(new UsuarioModel { Login = "gerente", Senha = "errada" });

            // The API answers every call with 401, the wrong-password login included. Each client
            // still returns its model, empty rather than null: a zero, empty lists, or null
            // fields.
            Assert.All(new[] { novos.response, modelos.response, veiculos.response, lojas.response, daLoja.response, carrosel.response, margem.response, login.result },
                r => Assert.Equal(HttpStatusCode.Unauthorized, r.StatusCode));
            Assert.Equal(0, novos.numeroDeVeiculosNovos);
            Assert.Empty(modelos.geral);
            Assert.Empty(veiculos.geral);
            Assert.Empty(lojas.geral);
            Assert.Empty(daLoja.geral);
            Assert.Null(carrosel.venda.Dia);
            Assert.Null(margem.venda.Empresa);
            Assert.Null(login.user.AccessToken);
        }

        [Fact]
        public async Task Margem_sem_venda_no_intervalo_devolve_204_e_listas_nulas()
        {
            // Logged in, so the call is authorized, and the chosen range holds no sale in the data
            // file.
            Entrar();

            var (response, venda) = await new ApiVeiculo().BuscarMargem(new Margem { TPAGRUPAMENTO = "MODELO", DTINICIO = "2000-01-01T00:00:00", DTFIM = "2000-01-31T00:00:00" });

            Assert.Equal(HttpStatusCode.NoContent, response.StatusCode);
            Assert.Null(venda.Empresa);
            Assert.Null(venda.Modelo);
            Assert.Null(venda.Vendedor);
            // With no body in the answer, the total margin is still formatted, as "0".
            Assert.Equal("0", venda.PcMargemTotalFormatted);
        }

        [Fact]
        public void Sem_conexao_cada_tela_avisa_e_nao_chama_a_api()
        {
            Entrar();
            // Offline from the start. The stored user stays, yet App opens on the login page, and
            // the request count taken here must not move.
            Conectado = false;
            var chamadas = Chamadas;

            var app = IniciarApp();
            Assert.IsType<LoginPage>(NaFrente(app));
            // Building each page starts its loads and each command runs its check, and all of them
            // must stop at the connectivity test.
            Platform.Forms.Run(() =>
            {
                new MainPage();
                new EstoqueVeiculoPage();
                new VendaPage();
                new View.Estoque.ModeloDetail.ModeloDetail(new Modelo { CDMODELOVEICULO = "101" });
                new View.Estoque.ModelosLoja.Modelo(new Loja { CDEMPRESA = 1 });
                new LoginViewModel { Usuario = "gerente", Senha = "1234" }.LoginCommand.Execute(null);
                new RegisterViewModel { Usuario = "novo", Senha = "x" }.RegisterCommand.Execute(null);
            });

            // Home 2, stock 3, sales 4 (carousel and the three tabs), detail 1, store 1, login 1, register 1.
            Assert.Equal(Enumerable.Repeat(SemConexao, 13), Toasts);
            // No alerts: the offline path only shows toasts.
            Assert.Empty(Alertas);
            Assert.Equal(chamadas, Chamadas);
        }

        [Fact]
        public void Login_e_cadastro_com_campo_vazio_avisam_e_login_recusado_avisa_401()
        {
            // Taken before the empty-field attempts, neither of which may reach the API.
            var chamadas = Chamadas;
            var login = new LoginViewModel { Usuario = "gerente" };
            var cadastro = new RegisterViewModel { Senha = "x" };

            Platform.Forms.Run(() => login.LoginCommand.Execute(null));
            Platform.Forms.Run(() => cadastro.RegisterCommand.Execute(null));
            // A login without a password and a registration without a user give the same message.
            Assert.Equal(new[] { "Insira o Usuário e a Senha", "Insira o Usuário e a Senha" }, Toasts);
            Assert.Empty(Alertas);
            Assert.Equal(chamadas, Chamadas);

            login.Senha = "errada";
            Platform.Forms.Run(() => login.LoginCommand.Execute(null));
            // The refused login answers with a toast once the request returns, hence the wait.
            // Nothing is stored.
            Esperar(() => Toasts.Contains("Usuário e/ou Senha incorretos"));
            Assert.Empty(new UsuarioService().GetAll());
        }

        [Fact]
        public void Menu_do_usuario_cancelar_deixa_tudo_como_estava()
        {
            Entrar();
            var app = IniciarApp();
            var home = NaFrente(app);
            // The action sheet will answer Cancelar.
            RespostaActionSheet = "Cancelar";

            // The user icon is found by its image file name; tapping it opens the action sheet.
            Tocar(Encontrar<Image>(home, i => i.Source is FileImageSource f && f.File == "ic_user.png"));
            Platform.Forms.Run(() => { });

            // Same page, one stored user and no toast: Cancelar changes nothing.
            Assert.Same(home, NaFrente(app));
            Assert.Single(new UsuarioService().GetAll());
            Assert.Empty(Toasts);
        }

        [Fact]
        public void ServiceBase_guarda_troca_e_apaga()
        {
            var servico = new UsuarioService();
            // With no row stored, the token is an empty string, not null.
            Assert.Equal(string.Empty, servico.GetUserToken());

            // Rows come back in insertion order, and GetUserToken reads the first row's token.
            Assert.True(servico.Adicionar(new UsuarioModel { Login = "a", AccessToken = "t1" }));
            Assert.True(servico.Adicionar(new UsuarioModel { Login = "b", AccessToken = "t2" }));
            Assert.Equal(new[] { "a", "b" }, servico.GetAll().Select(u => u.Login));
            Assert.Equal("t1", servico.GetUserToken());
            Assert.Equal("t2", servico.Get(u => u.Login == "b").AccessToken);
            Assert.Null(servico.Get(u => u.Login == "c"));

            // The model has no primary key: update and delete of one row fail, and say so.
            Assert.False(servico.Alterar(new UsuarioModel { Login = "a" }));
            Assert.False(servico.Deletar(new UsuarioModel { Login = "a" }));

            // DeleteAll reports true. The row added after it is seen by a new service instance, so
            // the data lives in the database file and not in the instance.
            Assert.True(servico.DeleteAll());
            servico.Adicionar(new UsuarioModel { Login = "c", AccessToken = "t3" });
            Assert.Equal("t3", new UsuarioService().GetUserToken());
        }

        [Fact]
        public void EnumDescription_le_a_descricao_ou_o_nome_e_recusa_o_que_nao_e_enum()
        {
            // Uses the member's description when it has one, and the member name otherwise. A
            // value with no member comes out as its number, and a non-enum argument throws
            // ArgumentException.
            Assert.Equal("Usuário e/ou Senha incorretos", EnumLoginValidacao.USUARIO_SENHA_INCORRETOS.GetDescription());
            Assert.Equal("EMPRESA", EnumAgrupamento.EMPRESA.GetDescription());
            Assert.Equal("99", ((EnumValidacao)99).GetDescription());
            Assert.Throws<ArgumentException>(() => 5.GetDescription());
        }

        [Fact]
        public void FirstCharToUpper_poe_em_titulo_e_nulo_vira_vazio()
        {
            // Each word gets an upper first letter and a lower rest; null becomes an empty string.
            Assert.Equal("Joao Da Silva", "JOAO DA SILVA".FirstCharToUpper());
            Assert.Equal(string.Empty, ((string)null).FirstCharToUpper());
        }

        [Fact]
        public void VLCOR_tira_o_cerquilha_e_ignora_vazio()
        {
            // A new vehicle has no colour and no seller, so both flags are false.
            var veiculo = new ModeloDetail();
            Assert.False(veiculo.IsCorVisible);
            Assert.False(veiculo.IsVendedorVisible);

            // The setter drops a leading #, ignores null and keeps the last value, and takes a
            // value without # as it is.
            veiculo.VLCOR = "#FF0000";
            Assert.Equal("FF0000", veiculo.VLCOR);
            veiculo.VLCOR = null;
            Assert.Equal("FF0000", veiculo.VLCOR);
            veiculo.VLCOR = "00FF00";
            Assert.Equal("00FF00", veiculo.VLCOR);
            Assert.True(veiculo.IsCorVisible);
        }

        [Fact]
        public void LOCALIZACAO_junta_o_endereco_em_titulo_e_deixa_vazio_o_que_falta()
        {
            // Parts are joined as "type street, number - district - city / state", each word in
            // title case.
            var loja = new Loja { DSTIPOLOGRADOURO = "RUA", DSLOGRADOURO = "DAS FLORES", NRRESIDENCIA = "230", DSBAIRRO = "JARDIM AMERICA", DSMUNICIPIO = "LONDRINA", SGUF = "PR" };
            Assert.Equal("Rua Das Flores, 230 - Jardim America - Londrina / Pr", loja.LOCALIZACAO);
            // Missing parts become empty strings, and the separators stay in place.
            Assert.Equal(" , 10 -  -  / ", new Loja { NRRESIDENCIA = "10" }.LOCALIZACAO);
        }

        [Fact]
        public void Margens_com_ate_duas_casas_e_valor_em_moeda_da_cultura()
        {
            // At most two decimals, rounded, so 12.456 gives 12,46 and 10.856 gives 10,86.
            // Trailing zeros are dropped, so 7.0 gives 7, and the pt-BR comma is used.
            Assert.Equal("12,46", new Empresa { PCMARGEM = 12.456 }.PcMargemFormatted);
            Assert.Equal("12,5", new ModeloVenda { PCMARGEM = 12.5 }.PcMargemFormatted);
            Assert.Equal("7", new VendedorModel { PCMARGEM = 7.0 }.PcMargemFormatted);
            Assert.Equal("7", new VendaModel { PCMARGEMTOTAL = 7.0 }.PcMargemTotalFormatted);
            var periodo = new Mes { VLMARGEM = 1234.5, PCMARGEM = 10.856 };
            Assert.Equal("10,86", periodo.PcMargemFormatted);
            // Currency follows pt-BR, with R$ and a non-breaking space, which is replaced here so
            // the text compares with a plain space.
            Assert.Equal("R$ 1.234,50", periodo.ValorMargemFormatted.Replace('\u00a0', ' '));
        }

        [Fact]
        public void URLFOTO_sem_codigo_padrao_usa_o_placeholder()
        {
            // Without a standard code, as for model 102 in the data file, the placeholder image is
            // used. With one, the URL is the API address plus the ImagemPrincipal route and the
            // code.
            Assert.Equal("ic_moto_placeholder.png", new Modelo().URLFOTO);
            Assert.Equal(Configuration.ApiUrl + "ModeloVeiculo/ImagemPrincipal/CG160", new Modelo { CDMODELOPADRAO = "CG160" }.URLFOTO);
        }

        [Fact]
        public void InverseBoolConverter_inverte_nos_dois_sentidos()
        {
            var conversor = new InverseBoolConverter();
            // Each direction returns the negation of the value it is given.
            Assert.Equal(false, conversor.Convert(true, typeof(bool), null, CultureInfo.CurrentCulture));
            Assert.Equal(true, conversor.ConvertBack(false, typeof(bool), null, CultureInfo.CurrentCulture));
        }
    }
}
