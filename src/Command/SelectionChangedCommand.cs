/*
 * Lets a WPF Selector run an ICommand on SelectionChanged and gives that command typed lists of
 * the added and removed items. Setting the attached Bind property hooks one shared static handler
 * to the selector. On each event the handler reads the element's current Bind value and passes the
 * raw event args to its Execute. SelectionChangedCommand<T> turns those args into two List<T> and
 * calls the action given to its constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Input;

namespace StudyDeletion.Command
{
    public class SelectionChangedCommand<T> : ICommand
    {
        private readonly Action<List<T>, List<T>> action;

        public SelectionChangedCommand(Action<List<T>, List<T>> action)
        {
            this.action = action;
        }

        public void Execute(object parameter)
        {
            var param = parameter as SelectionChangedEventArgs;

            if (param == null)
                return;

            // Cast<T> throws InvalidCastException if any item is not a T, so T must match the
            // selector's item type.
            var addedItems = param.AddedItems.Cast<T>().ToList();
            var removedItems = param.RemovedItems.Cast<T>().ToList();

            action(addedItems, removedItems);
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;
    }

    public static class SelectionChangedCommand
    {
        public static DependencyProperty BindProperty = DependencyProperty.RegisterAttached("Bind", typeof(ICommand), typeof(SelectionChangedCommand), new PropertyMetadata(AttachCommand));

        private static void AttachCommand(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var selector = d as Selector;
            if (selector == null)
                return;

            var oldCommand = e.OldValue as ICommand;
            var newCommand = e.NewValue as ICommand;

            // One handler runs whatever command the property holds now; it is removed when the
            // command is cleared.
            if (oldCommand != null)
                selector.SelectionChanged -= OnSelectionChanged;

            if (newCommand == null)
                return;

            selector.SelectionChanged += OnSelectionChanged;
        }

        /// <summary>
        /// The command is looked up on every event, so replacing Bind takes effect without
        /// resubscribing.
        /// </summary>
        private static void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ((ICommand)((DependencyObject)sender).GetValue(BindProperty)).Execute(e);
        }

        public static void SetBind(DependencyObject d, ICommand command)
        {
            d.SetValue(BindProperty, command);
        }
    }
}
