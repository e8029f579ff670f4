using System;

namespace Ticket.WPF.Util
{
    /// <summary>
    /// Command that runs the given action; without a canExecute function it can always run.
    /// </summary>
    public class FunctionCommand : IInvokeCanExecuteCommand
    {
        private readonly Action<object> execute;
        private readonly Func<object, bool>? canExecute;

        public event EventHandler? CanExecuteChanged;

        public FunctionCommand(Action<object> execute, Func<object, bool>? canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public bool CanExecute(object? parameter) => canExecute?.Invoke(parameter) ?? true;

        public void Execute(object? parameter) => execute(parameter);

        public void OnCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }
}
