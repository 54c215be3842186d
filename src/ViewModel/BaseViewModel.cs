/*
 * Common base for the screen view models: the constructor creates the back and user commands and
 * one instance of each API client for subclasses to use, and Notify raises PropertyChanged for
 * bound properties. Subclasses fill in InitCommands and InitProperties and must call them from
 * their own constructors, which run after this one, so the clients already exist when those loads
 * start. The user command opens an action sheet whose "Sair" choice clears the stored user and
 * restarts on the login page.
 */
using DRAREZA.Api;
using DRAREZA.Enum;
using DRAREZA.Services;
using DRAREZA.Validadores;
using DRAREZA.Validadores.EnumValidadores;
using DRAREZA.View.Login;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;

namespace DRAREZA.ViewModel
{
    public abstract class BaseViewModel : INotifyPropertyChanged
    {
        protected abstract void InitCommands();
        protected abstract void InitProperties();

        public ICommand BackCommand { get; set; }
        public string HeaderLabel { get; set; }

        public ICommand UserCommand { get; set; }
        protected ApiEstoque ApiEstoque { get; set; }
        protected ApiVeiculo ApiVeiculo { get; set; }
        protected ApiUsuario ApiUsuario { get; set; }

        public bool HasBackButton { get; set; } = true;
        public bool HasUserOptions { get; set; } = true;

        protected BaseViewModel()
        {
            BackCommand = new Command(OnBackButtonAction);
            UserCommand = new Command(UserAction);
            ApiEstoque = new ApiEstoque();
            ApiVeiculo = new ApiVeiculo();
            ApiUsuario = new ApiUsuario();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// With no argument, CallerMemberName fills in the calling property's name, so a setter can
        /// call Notify() bare.
        /// </summary>
        protected void Notify([CallerMemberName]string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public async void OnBackButtonAction()
        {
            // When a page turns HasBackButton off, the command stays bound but does nothing.
            if (HasBackButton)
            {
                await Application.Current.MainPage.Navigation.PopAsync();
            }
        }

        public async void UserAction()
        {
            try
            {
                var opcao = await Validacao.ExibirAcoesUsuarioDisplayActionSheetAwait();
                if (opcao.Equals("Sair"))
                {
                    UsuarioService usuarioService = new UsuarioService();
                    usuarioService.DeleteAll();
                    // Replacing MainPage rather than pushing drops the whole navigation stack, so
                    // Back cannot return to the signed-out screens.
                    Application.Current.MainPage = new NavigationPage(new LoginPage());
                }
            }
            catch (Exception)
            {
                Validacao.ExibirErroDisplayAlert(EnumDescription.GetDescription(EnumValidacao.MENSAGEM_ERRO));
            }
        }
    }
}
