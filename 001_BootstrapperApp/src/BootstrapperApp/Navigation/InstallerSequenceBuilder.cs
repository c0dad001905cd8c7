using BootstrapperApp.Interface;
using BootstrapperApp.Model;
using BootstrapperApp.Services.IOService;
using BootstrapperApp.ViewModel;
using Caliburn.Micro;

namespace BootstrapperApp.Navigation
{
    /// <summary>
    /// Builds the wizard's pages in their order. The lite installer has no features page: its choices (auto-update,
    /// auto-add of radios) belong to the RM server package, which a lite bundle does not carry.
    /// </summary>
    internal static class InstallerSequenceBuilder
    {
        public static LinkedList<IPage> BuildInstallerSequence(InstallerType installerType, IEventAggregator eventAggregator)
        {
            var sequence = new LinkedList<IPage>();
            sequence.AddLast(new LanguagesViewModel(eventAggregator));
            sequence.AddLast(new WelcomeViewModel(eventAggregator));
            sequence.AddLast(new LicenseViewModel(Path.Combine("Resources", "License.rtf"), eventAggregator));
            sequence.AddLast(new ComponentsViewModel(eventAggregator));
            if (installerType == InstallerType.FullVersion)
            {
                sequence.AddLast(new FeaturesViewModel(eventAggregator));
            }
            sequence.AddLast(new DestinationViewModel(new IOService(), eventAggregator));
            sequence.AddLast(new SystemInfoViewModel("System Information", eventAggregator));
            sequence.AddLast(new SummaryViewModel(eventAggregator));
            sequence.AddLast(new InstallationViewModel(eventAggregator));
            sequence.AddLast(new FinishViewModel(eventAggregator));
            return sequence;
        }
    }
}
