/*
 * Binds a view to a presenter that acts as its data context and refreshes registered commands'
 * CanExecute whenever one of the view-model properties they watch changes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace PriraTor.UI.Wpf.Framework;

public abstract class PresenterBaseDeprecated<TViewModel, TView> : IPresenterDeprecated<TView>, IParentPresenter
    where TViewModel : ObservableObject
    where TView : FrameworkElement
{
    /// <summary>
    /// Maps a view-model property name to the commands to refresh; created on the first Register
    /// call.
    /// </summary>
    private Dictionary<string, List<IDelegateCommand>>? _watchedProperties;
        
    public TView View { get; private set; } = null!;
    public TViewModel ViewModel { get; protected set; } = null!;

    /// <summary>
    /// The cast throws if the element is not a TView.
    /// </summary>
    void IParentPresenter.AttachView(FrameworkElement view)
    {
        AttachView((TView)(object)view);
    }

    public void AttachView(TView view)
    {
        View = view ?? throw new ArgumentNullException(nameof(view));

        // The data context is the presenter itself, so view bindings reach the view model through
        // the ViewModel property.
        View.DataContext = this;

        // Runs after the data context is set, so subclass hooks see a fully attached view.
        AttachViewEvents();
    }

    /// <summary>
    /// Does nothing when no view is attached; otherwise clears the binding context before dropping
    /// the reference.
    /// </summary>
    public void DetachView()
    {
        if (View != null)
        {
            View.DataContext = null;
            View = default!;
        }
    }

    protected virtual void AttachViewEvents()
    {
        // Nothing by default.
    }

    /// <summary>
    /// Subclasses must call this after assigning ViewModel; without it, command refreshing never
    /// happens.
    /// </summary>
    protected void AttachViewModelEvents()
    {
        ViewModel.PropertyChanged += ViewModel_PropertyChanged;
    }

    private void ViewModel_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        OnViewModelPropertyChanged(sender, e);
    }

    /// <summary>
    /// One command may watch several properties; registering it twice under one name makes it
    /// refresh twice.
    /// </summary>
    protected IDelegateCommand Register(IDelegateCommand delegate_command, params string[] watches_properties)
    {
        if (_watchedProperties == null)
        {
            _watchedProperties = [];
        }

        foreach (string property in watches_properties)
        {
            if (!_watchedProperties.TryGetValue(property, out List<IDelegateCommand>? value))
            {
                value = [];
                _watchedProperties.Add(property, value);
            }

            value.Add(delegate_command);
        }

        return delegate_command;
    }

    /// <summary>
    /// Overrides should call the base to keep command refreshing; names that were never registered
    /// are ignored.
    /// </summary>
    protected virtual void OnViewModelPropertyChanged(object? sender, PropertyChangedEventArgs? e)
    {
        if (_watchedProperties != null)
        {
            if (e?.PropertyName is string propertyName && _watchedProperties.TryGetValue(propertyName, out List<IDelegateCommand>? value))
                value.ForEach(command => command.RaiseCanExecuteChanged());
        }
    }
}
