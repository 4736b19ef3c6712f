/*
 * Presenter base that, on the first Initialise call only, runs subclass setup, subscribes to
 * view-model changes, creates the view with the view model as its data context and attaches view
 * events; registered commands refresh their CanExecute when a watched property changes.
 */
using PriraTor.UI.Wpf.Framework;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace PriraTor.UI.Wpf;

public abstract class PresenterBase<TViewModel, TView>
    where TViewModel : ObservableObject
    where TView : FrameworkElement, new()
{
    /// <summary>
    /// Set by the first initialisation so that later calls neither repeat setup nor subscribe
    /// twice.
    /// </summary>
    private bool _initialised;
    private Dictionary<string, List<IDelegateCommand>>? _watchedProperties;

    protected TView View { get; private set; } = null!;
    protected TViewModel ViewModel { get; set; } = null!;

    protected abstract void OnInitialise();
    protected abstract void OnAttachViewEvents();
    protected abstract void OnAttachViewModelEvents();

    /// <summary>
    /// The view is created and its events attached only on the first call; later calls do nothing.
    /// </summary>
    public void Initialise()
    {
        if (InitialiseWithoutView())
        {
            AttachView(CreateView());
            OnAttachViewEvents();
        }
    }

    /// <summary>
    /// Returns true only on the first call; OnInitialise runs before the subscription, so it must
    /// assign ViewModel first.
    /// </summary>
    public bool InitialiseWithoutView()
    {
        // For Windows, we require only a single instance of a view attached.
        // So we perform initialisation only once.
        if (_initialised)
        {
            return false;
        }
            
        _initialised = true;

        OnInitialise();

        AttachViewModelEvents();

        return true;
    }

    /// <summary>
    /// Override to build the view another way; the default needs the parameterless constructor.
    /// </summary>
    protected virtual TView CreateView()
    {
        return new TView();
    }

    private void AttachView(TView view)
    {
        View = view ?? throw new ArgumentNullException(nameof(view));

        // Unlike the deprecated base, the data context is the view model.
        View.DataContext = ViewModel;
    }

    private void AttachViewModelEvents()
    {
        ViewModel.PropertyChanged += ViewModel_PropertyChanged;

        // Subclass subscriptions follow the base one, so base command refreshing is wired first.
        OnAttachViewModelEvents();
    }

    private void ViewModel_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        OnViewModelPropertyChanged(sender, e);
    }

    /// <summary>
    /// The same command may watch several properties; registering twice under one name refreshes it
    /// twice.
    /// </summary>
    protected IDelegateCommand Register(IDelegateCommand commandProcessor, params string[] propertiesToNotifyChangeFor)
    {
        if (_watchedProperties == null)
        {
            _watchedProperties = [];
        }

        foreach (string property in propertiesToNotifyChangeFor)
        {
            if (!_watchedProperties.TryGetValue(property, out List<IDelegateCommand>? value))
            {
                value = [];
                _watchedProperties.Add(property, value);
            }

            value.Add(commandProcessor);
        }

        return commandProcessor;
    }

    /// <summary>
    /// Overrides should call the base to keep command refreshing; unregistered names are ignored.
    /// </summary>
    protected virtual void OnViewModelPropertyChanged(object? sender, PropertyChangedEventArgs? e)
    {
        if (e?.PropertyName is string name && _watchedProperties?.TryGetValue(name, out List<IDelegateCommand>? value) == true)
            value.ForEach(command => command.RaiseCanExecuteChanged());
    }
}
