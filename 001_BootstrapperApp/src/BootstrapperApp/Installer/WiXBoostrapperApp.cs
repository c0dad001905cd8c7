using System.Windows.Threading;
using BootstrapperApp.Model;
using WixToolset.BootstrapperApplicationApi;

namespace BootstrapperApp.Installer
{
    /// <summary>
    /// The bootstrapper application the bundle's host runs: it creates the WPF application and the model, starts
    /// detection, runs the wizard's window and ends the engine with the model's result. The pages reach the model
    /// through the static WiXBaModel.
    /// </summary>
    public class WiXBoostrapperApp : DefaultBootstrapperApplication
    {
        public static WiXBootstrapperModel WiXBaModel { get; private set; } = null!;

        public IEngine Engine { get; private set; } = null!;

        public IBootstrapperCommand Command { get; private set; } = null!;

        public IBootstrapperApplicationData BaManifest { get; private set; } = null!;

        public Dispatcher Dispatcher { get; private set; } = null!;

        public App App { get; private set; } = null!;

        /// <summary>
        /// The program's entry: the host reads the bundle and the command line, then calls OnCreate and Run.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            BootstrapperApplication.Run(new WiXBoostrapperApp());
        }

        protected override void OnCreate(CreateEventArgs args)
        {
            base.OnCreate(args);
            Engine = args.Engine;
            Command = args.Command;
            BaManifest = new BootstrapperApplicationData();
        }

        protected override void Run()
        {
            Dispatcher = Dispatcher.CurrentDispatcher;
            // The application comes first: the model reads its resources, and the window it opens reads the model.
            App = new App();
            WiXBaModel = new WiXBootstrapperModel(this);

            Engine.Detect();

            App.InitializeComponent();
            App.Run();

            Engine.Quit(WiXBaModel.Result);
        }
    }
}
