/*
 * Loads a German resource dictionary from the packaged XAML while the application is constructed
 * and merges it into the application-wide resources.
 */
using System;
using System.Windows;
using System.Windows.Markup;

namespace BootstrapperApp;

/// <summary>
/// Interaction logic for App.xaml
/// </summary>
public partial class App : Application
{
    public App()
    {
        //set additional localization resource dictionary
        var file = GetContentStream(new Uri("/BootstrapperApp;component/Resources/German.xaml", UriKind.RelativeOrAbsolute));
        var localisation = (ResourceDictionary)new XamlReader().LoadAsync(file.Stream);
        // Merged dictionaries added later win on duplicate keys, so these entries override any
        // earlier ones.
        Current.Resources.MergedDictionaries.Add(localisation);
    }

    protected override void OnStartup(StartupEventArgs e)
    {
    }
}
