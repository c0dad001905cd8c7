/*
 * Holds the page state that every page view model shares and raises PropertyChanged whenever a
 * settable value changes, so bound views refresh. Each subclass decides through CanExecute whether
 * the user may continue, can add work in PerformPageSteps, and must handle Language messages
 * published through Caliburn.Micro.
 */
using BootstrapperApp.Interface;
using BootstrapperApp.Model;
using Caliburn.Micro;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace BootstrapperApp;

internal abstract class BaseViewModel : IPage, INotifyPropertyChanged, IHandle<Language>
{
    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// When no name is passed, CallerMemberName fills in the name of the calling member.
    /// </summary>
    protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    private string _pageName;
    public string PageName
    {
        get => _pageName;
        set
        {
            _pageName = value;
            OnPropertyChanged(nameof(PageName));
        }
    }

    public string PageId { get; set; }

    private string _nextStepAction = "Next";  //default state configure Next-Button 

    public string NextStepAction
    {
        get => _nextStepAction;
        set
        {
            _nextStepAction = value;
            OnPropertyChanged(nameof(NextStepAction));
        }
    }

    private PageState _pageState;

    public PageState PageState
    {
        get => _pageState;
        set
        {
            _pageState = value;
            OnPropertyChanged(nameof(PageState));
        }
    }


    /// <summary>
    /// Each read re-runs CanExecute; the setter also calls it but discards the result, so an
    /// assignment changes nothing and raises no notification.
    /// </summary>
    public bool CanGoFurther
    {
        get => CanExecute();
        set => CanExecute();
    }

    private bool _shouldBeSkipped;

    public bool ShouldBeSkipped
    {
        get => _shouldBeSkipped;
        set
        {
            _shouldBeSkipped = value;
            OnPropertyChanged(nameof(ShouldBeSkipped));
        }
    }

    public abstract bool CanExecute();

    public virtual void PerformPageSteps()
    {
        
    }

    public abstract Task HandleAsync(Language message, CancellationToken cancellationToken);
}
