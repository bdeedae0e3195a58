// Stand-in for Xamarin.CommunityToolkit (not served here): UserStoppedTypingBehavior, which runs its
// Command once the text of the InputView it is attached to has not changed for StoppedTypingTimeThreshold
// milliseconds (and is at least MinimumLengthThreshold long).
using System;
using System.Threading;
using System.Windows.Input;
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.Behaviors")]

namespace Xamarin.CommunityToolkit.Behaviors
{
    public class UserStoppedTypingBehavior : Behavior<InputView>
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(UserStoppedTypingBehavior), null);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(UserStoppedTypingBehavior), null);
        public static readonly BindableProperty StoppedTypingTimeThresholdProperty = BindableProperty.Create(nameof(StoppedTypingTimeThreshold), typeof(int), typeof(UserStoppedTypingBehavior), 1000);
        public static readonly BindableProperty MinimumLengthThresholdProperty = BindableProperty.Create(nameof(MinimumLengthThreshold), typeof(int), typeof(UserStoppedTypingBehavior), 0);
        public static readonly BindableProperty ShouldDismissKeyboardAutomaticallyProperty = BindableProperty.Create(nameof(ShouldDismissKeyboardAutomatically), typeof(bool), typeof(UserStoppedTypingBehavior), false);

        readonly object gate = new object();
        Timer timer;
        int generation;
        InputView view;

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public int StoppedTypingTimeThreshold
        {
            get { return (int)GetValue(StoppedTypingTimeThresholdProperty); }
            set { SetValue(StoppedTypingTimeThresholdProperty, value); }
        }

        public int MinimumLengthThreshold
        {
            get { return (int)GetValue(MinimumLengthThresholdProperty); }
            set { SetValue(MinimumLengthThresholdProperty, value); }
        }

        public bool ShouldDismissKeyboardAutomatically
        {
            get { return (bool)GetValue(ShouldDismissKeyboardAutomaticallyProperty); }
            set { SetValue(ShouldDismissKeyboardAutomaticallyProperty, value); }
        }

        protected override void OnAttachedTo(InputView bindable)
        {
            base.OnAttachedTo(bindable);
            view = bindable;
            bindable.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(InputView bindable)
        {
            bindable.TextChanged -= OnTextChanged;
            lock (gate)
            {
                timer?.Dispose();
                timer = null;
                generation++;
            }
            view = null;
            base.OnDetachingFrom(bindable);
        }

        // Every change restarts the wait; only the last one, once the threshold passes quietly, fires.
        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            lock (gate)
            {
                timer?.Dispose();
                generation++;
                timer = new Timer(OnStoppedTyping, generation, Math.Max(0, StoppedTypingTimeThreshold), Timeout.Infinite);
            }
        }

        void OnStoppedTyping(object state)
        {
            lock (gate)
            {
                if ((int)state != generation)
                    return; // text changed again since this wait began
            }
            RunOnMainThread(() =>
            {
                var input = view;
                if (input == null)
                    return;
                if ((input.Text ?? string.Empty).Length < MinimumLengthThreshold)
                    return;
                if (ShouldDismissKeyboardAutomatically)
                    input.Unfocus();
                var command = Command;
                if (command != null && command.CanExecute(CommandParameter))
                    command.Execute(CommandParameter);
            });
        }

        static void RunOnMainThread(Action action)
        {
            try
            {
                Device.BeginInvokeOnMainThread(action);
            }
            catch (InvalidOperationException)
            {
                action(); // no platform started: run on the timer's thread
            }
        }
    }
}
