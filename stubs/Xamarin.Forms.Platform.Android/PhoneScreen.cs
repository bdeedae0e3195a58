// Stand-in for Xamarin.Forms.Platform.Android (not served here): the phone's screen as text. It shows the top page and the popups
// over it, numbers what takes a tap or text, and runs typed commands through the same events a real touch raises.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Plugin.LocalNotification;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms.Internals;
using ZXing.Mobile;
using AActivity = Android.App.Activity;
using AActivityAttribute = Android.App.ActivityAttribute;

namespace Xamarin.Forms.Platform.Android
{
	/// <summary>
	/// The phone's screen. <see cref="Render"/> gives the top page's type and title, an indented tree of
	/// its visible views and the popups over it; every view of the top layer that takes a tap or text
	/// gets a number. <see cref="Run"/> takes one command: tap N | tap TEXT | type N TEXT | pick N VALUE |
	/// back | scan CODE | notify N | show | quit, lets the app settle and returns the new screen.
	/// </summary>
	public sealed class PhoneScreen
	{
		static readonly List<string> s_notes = new List<string>();
		static bool s_hooked;
		static readonly ConditionalWeakTable<SearchBar, SearchBarRenderer> s_searchRenderers = new ConditionalWeakTable<SearchBar, SearchBarRenderer>();

		readonly UiLoop _loop = UiLoop.Main;
		readonly List<Target> _targets = new List<Target>();
		List<Page> _shown = new List<Page>();
		TaskCompletionSource<string> _fileChooser;
		bool _rendered;

		PhoneScreen(AActivity activity, Application application)
		{
			Activity = activity;
			Application = application;
			lock (s_notes)
			{
				if (!s_hooked)
				{
					s_hooked = true;
					Launcher.Opened += address => Note("Opened: " + address);
					MediaPicker.FileChooser = () => Current != null ? Current.ChooseFile() : Task.FromResult<string>(null);
				}
			}
		}

		/// <summary>The screen of the running app (set when the activity calls LoadApplication).</summary>
		public static PhoneScreen Current { get; private set; }

		public AActivity Activity { get; }
		public Application Application { get; }

		/// <summary>True once "quit" was given.</summary>
		public bool HasQuit { get; private set; }

		/// <summary>How long <see cref="Run"/> waits at most for the app to settle.</summary>
		public TimeSpan SettleLimit { get; set; } = TimeSpan.FromSeconds(15);

		internal static void Attach(AActivity activity, Application application)
		{
			if (Current != null && Current.Application == application)
				return;
			Current = new PhoneScreen(activity, application);
		}

		/// <summary>A line shown at the top of the next screen (an opened address, a message of the phone).</summary>
		internal static void Note(string line)
		{
			lock (s_notes)
				s_notes.Add(line);
		}

		/// <summary>The activity of the assembly marked [Activity(MainLauncher = true)], or null.</summary>
		public static Type FindMainLauncher(Assembly appAssembly)
		{
			return appAssembly.GetTypes().FirstOrDefault(t => typeof(AActivity).IsAssignableFrom(t) && !t.IsAbstract
				&& t.GetCustomAttribute<AActivityAttribute>()?.MainLauncher == true);
		}

		/// <summary>Starts the app as Android does: creates its main launcher activity on the UI thread and calls OnCreate with no saved state.</summary>
		public static async Task<PhoneScreen> Launch(Assembly appAssembly)
		{
			var type = FindMainLauncher(appAssembly)
				?? throw new InvalidOperationException("No activity with [Activity(MainLauncher = true)] in " + appAssembly.GetName().Name);
			Current = null;
			var onCreate = typeof(AActivity).GetMethod("OnCreate", BindingFlags.Instance | BindingFlags.NonPublic);
			UiLoop.Main.Invoke(() =>
			{
				var activity = (AActivity)Activator.CreateInstance(type);
				try
				{
					onCreate.Invoke(activity, new object[] { null });
				}
				catch (TargetInvocationException e) when (e.InnerException != null)
				{
					System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				}
			}, false);
			var screen = Current ?? throw new InvalidOperationException(type.Name + ".OnCreate did not call LoadApplication.");
			await screen.Settle();
			return screen;
		}

		/// <summary>The screen as it is now (numbers refer to this rendering).</summary>
		public string Render()
		{
			try
			{
				return _loop.Invoke(RenderCore, true);
			}
			catch (Exception e)
			{
				return "The screen could not be drawn: " + e + Environment.NewLine;
			}
		}

		/// <summary>Runs one command, waits for the app to settle and returns the screen.</summary>
		public async Task<string> Run(string command)
		{
			command = (command ?? "").Trim();
			string reply;
			if (_fileChooser != null && !IsCommand(command, "show"))
				reply = AnswerFileChooser(command);
			else
			{
				if (!_rendered)
					Render();
				try
				{
					reply = _loop.Invoke(() => Execute(command), false);
				}
				catch (Exception e)
				{
					Console.Error.WriteLine(e);
					reply = "Unhandled exception in the app: " + e.GetType().Name + ": " + e.Message;
				}
			}
			if (HasQuit)
				return reply ?? "";
			await Settle();
			var screen = Render();
			return string.IsNullOrEmpty(reply) ? screen : reply + Environment.NewLine + screen;
		}

		/// <summary>
		/// Waits until the UI thread has nothing to do and no animation runs: briefly when no event
		/// handler is still running, longer (for network answers) while one is.
		/// </summary>
		public async Task Settle()
		{
			var start = DateTime.UtcNow;
			while (DateTime.UtcNow - start < SettleLimit)
			{
				await Task.Delay(15).ConfigureAwait(false);
				bool changed = _loop.Invoke(SyncPages, true);
				if (changed || !_loop.IsIdle || LoopTicker.Running)
					continue;
				bool waitingForUser = _fileChooser != null || MobileBarcodeScanner.IsScanning;
				long needed = _loop.RunningOperations > 0 && !waitingForUser ? 800 : 60;
				if (_loop.QuietMs >= needed)
					return;
			}
		}

		// ---------------------------------------------------------------- pages

		/// <summary>Sends Appearing to pages that came on screen and Disappearing to those that left. Runs on the UI thread.</summary>
		internal bool SyncPages()
		{
			var now = new List<Page>();
			var main = Application.MainPage;
			if (main != null)
			{
				var modals = main.Navigation.ModalStack;
				AddChain(modals.Count > 0 ? modals[modals.Count - 1] : main, now);
			}
			foreach (var popup in PopupNavigation.Instance.PopupStack)
				now.Add(popup);
			bool changed = false;
			for (int i = _shown.Count - 1; i >= 0; i--)
			{
				if (!now.Contains(_shown[i]))
				{
					Guard(_shown[i].SendDisappearing);
					changed = true;
				}
			}
			var before = _shown;
			_shown = now;
			// A page has its size before it appears (the app's pages read their width in OnAppearing).
			foreach (var p in now)
				Guard(() => LayOut(p));
			foreach (var p in now)
			{
				if (!before.Contains(p))
				{
					Guard(p.SendAppearing);
					changed = true;
				}
			}
			return changed;
		}

		// Android's bars in dp: status bar, navigation bar, and a NavigationPage's toolbar.
		const double StatusBar = 24, NavigationBar = 48, Toolbar = 56;

		/// <summary>Gives a shown page its size on the screen (as the Android platform's layout does), which sends it SizeAllocated.</summary>
		static void LayOut(Page page)
		{
			var screen = Device.Info.ScaledScreenSize;
			double top = StatusBar;
			if (page.Parent is NavigationPage nav && NavigationPage.GetHasNavigationBar(page))
				top += Toolbar;
			var bounds = page is PopupPage
				? new Rectangle(0, 0, screen.Width, screen.Height)
				: new Rectangle(0, top, screen.Width, screen.Height - top - NavigationBar);
			if (page.Bounds != bounds)
				page.Layout(bounds);
			if (EnablePlatform(page) && page.Width > 0)
				page.ForceLayout();
		}

		static readonly PropertyInfo s_isPlatformEnabled = typeof(VisualElement).GetProperty("IsPlatformEnabled", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

		/// <summary>
		/// Marks the views of a shown page as having their native views (Android makes a renderer for each), which is
		/// what lets Xamarin.Forms measure and lay them out. True when a view was new.
		/// </summary>
		static bool EnablePlatform(Element element)
		{
			bool changed = false;
			if (element is VisualElement view && !(bool)s_isPlatformEnabled.GetValue(view))
			{
				s_isPlatformEnabled.SetValue(view, true);
				changed = true;
			}
			foreach (var child in ((IElementController)element).LogicalChildren)
				changed |= EnablePlatform(child);
			return changed;
		}

		void Guard(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				_loop.Errors.Enqueue(e);
			}
		}

		static void AddChain(Page page, List<Page> list)
		{
			list.Add(page);
			if (page is NavigationPage nav && nav.CurrentPage != null)
				AddChain(nav.CurrentPage, list);
		}

		Page TopPage()
		{
			var main = Application.MainPage;
			if (main == null)
				return null;
			var modals = main.Navigation.ModalStack;
			var page = modals.Count > 0 ? modals[modals.Count - 1] : main;
			while (page is NavigationPage nav && nav.CurrentPage != null)
				page = nav.CurrentPage;
			return page;
		}

		// ---------------------------------------------------------------- rendering

		sealed class Target
		{
			public int Number;
			public Element Element;
			public Span Span;
			public string Text;
			public string Href;
		}

		sealed class Writer
		{
			public readonly StringBuilder Text = new StringBuilder();
			public bool Interactive;
			public List<Target> Targets;

			public void Line(int depth, Target target, string text)
			{
				Text.Append(' ', 2 * depth);
				if (target != null)
				{
					target.Number = Targets.Count + 1;
					Targets.Add(target);
					Text.Append('[').Append(target.Number).Append("] ");
				}
				Text.AppendLine(text);
			}

			public Target Take(Element element, bool enabled = true)
			{
				return Interactive && enabled ? new Target { Element = element } : null;
			}
		}

		string RenderCore()
		{
			SyncPages();
			_rendered = true;
			_targets.Clear();
			var w = new Writer { Targets = _targets };
			lock (s_notes)
			{
				foreach (var n in s_notes)
					w.Text.AppendLine(n);
				s_notes.Clear();
			}
			while (_loop.Errors.TryDequeue(out var e))
			{
				// The full trace goes to standard error, as Android's log would keep it.
				Console.Error.WriteLine(e);
				w.Text.AppendLine("Unhandled exception in the app: " + e.GetType().Name + ": " + e.Message);
			}

			var popups = PopupNavigation.Instance.PopupStack;
			var page = TopPage();
			if (page == null)
				w.Text.AppendLine("(no page)");
			else
			{
				w.Interactive = popups.Count == 0 && _fileChooser == null;
				w.Text.AppendLine("== " + TypeName(page) + (string.IsNullOrEmpty(page.Title) ? "" : " " + Q(page.Title)) + " ==");
				WalkPage(w, page, 1);
			}
			for (int i = 0; i < popups.Count; i++)
			{
				var popup = popups[i];
				w.Interactive = i == popups.Count - 1 && _fileChooser == null;
				w.Text.AppendLine("== popup " + TypeName(popup) + (string.IsNullOrEmpty(popup.Title) ? "" : " " + Q(popup.Title)) + " ==" + (w.Interactive ? " (tap 0 taps outside it)" : ""));
				WalkPage(w, popup, 1);
			}
			if (_fileChooser != null)
				w.Text.AppendLine("== file chooser == type the path of a file (relative to the phone's storage folder), or cancel");
			if (MobileBarcodeScanner.IsScanning)
				w.Text.AppendLine("== camera == scanning a code: scan CODE");
			var shown = LocalNotificationCenter.Current.Shown;
			if (shown.Count > 0)
			{
				w.Text.AppendLine("-- notifications (notify ID taps one) --");
				foreach (var n in shown)
					w.Text.AppendLine("  #" + n.NotificationId + " " + Q(n.Title) + (string.IsNullOrEmpty(n.Description) ? "" : " " + Q(n.Description))
						+ (n.Schedule?.NotifyTime != null ? " at " + n.Schedule.NotifyTime.Value.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture) : ""));
			}
			return w.Text.ToString();
		}

		void WalkPage(Writer w, Page page, int depth)
		{
			if (page is ContentPage cp && cp.ControlTemplate == null)
			{
				if (cp.Content != null)
					Walk(w, cp.Content, depth);
				return;
			}
			foreach (var child in ((IElementController)page).LogicalChildren)
			{
				if (child is Page p)
					WalkPage(w, p, depth);
				else
					Walk(w, child, depth);
			}
		}

		void Walk(Writer w, Element e, int depth)
		{
			if (e is VisualElement ve && !ve.IsVisible)
				return;
			var view = e as View;
			bool enabled = !(e is VisualElement v2) || v2.IsEnabled;
			string disabled = enabled ? "" : " (disabled)";
			switch (e)
			{
				case Label label:
					{
						var text = LabelText(label);
						var tappableSpans = label.FormattedText?.Spans.Where(s => s.GestureRecognizers.OfType<TapGestureRecognizer>().Any()).ToList();
						if (string.IsNullOrWhiteSpace(text) && !HasTap(label))
							return;
						w.Line(depth, HasTap(label) ? Tap(w, label, enabled, text) : null, TypeName(label) + " " + Q(text) + disabled);
						if (tappableSpans != null)
						{
							foreach (var span in tappableSpans)
							{
								var t = w.Take(label, enabled);
								if (t != null) { t.Span = span; t.Text = span.Text; }
								w.Line(depth + 1, t, "link " + Q(span.Text));
							}
						}
						return;
					}
				case Button button:
					w.Line(depth, Tap(w, button, enabled, button.Text), TypeName(button) + " " + Q(button.Text) + (button.ImageSource != null ? " " + Source(button.ImageSource) : "") + disabled);
					return;
				case ImageButton ib:
					w.Line(depth, Tap(w, ib, enabled, Source(ib.Source)), TypeName(ib) + " " + Source(ib.Source) + disabled);
					return;
				case Entry entry:
					w.Line(depth, Tap(w, entry, enabled, entry.Placeholder), TypeName(entry) + " placeholder=" + Q(entry.Placeholder) + " text=" + Q(entry.IsPassword ? new string('*', (entry.Text ?? "").Length) : entry.Text) + disabled);
					return;
				case Editor editor:
					w.Line(depth, Tap(w, editor, enabled, editor.Placeholder), TypeName(editor) + " placeholder=" + Q(editor.Placeholder) + " text=" + Q(editor.Text) + disabled);
					return;
				case SearchBar search:
					{
						var plate = SearchRenderer(search)?.PlateBackground;
						w.Line(depth, Tap(w, search, enabled, search.Placeholder), TypeName(search) + " placeholder=" + Q(search.Placeholder) + " text=" + Q(search.Text) + (plate != null ? " plate=" + plate : "") + disabled);
						return;
					}
				case DatePicker dp:
					w.Line(depth, Tap(w, dp, enabled, null), TypeName(dp) + " " + dp.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + disabled);
					return;
				case Switch sw:
					w.Line(depth, Tap(w, sw, enabled, null), TypeName(sw) + (sw.IsToggled ? " on" : " off") + disabled);
					return;
				case CheckBox cb:
					w.Line(depth, Tap(w, cb, enabled, null), TypeName(cb) + (cb.IsChecked ? " checked" : " unchecked") + disabled);
					return;
				case ZXing.Net.Mobile.Forms.ZXingBarcodeImageView code:
					w.Line(depth, null, TypeName(code) + " " + code.BarcodeFormat + " " + Q(code.BarcodeValue));
					return;
				case Image image:
					w.Line(depth, HasTap(image) ? Tap(w, image, enabled, Source(image.Source)) : null, TypeName(image) + " " + Source(image.Source));
					return;
				case ActivityIndicator ai:
					if (ai.IsRunning)
						w.Line(depth, null, TypeName(ai) + " (busy)");
					return;
				case WebView web:
					{
						var content = Browse(web);
						w.Line(depth, null, TypeName(web) + " " + (content?.Url ?? WebSource(web.Source)));
						foreach (var item in content?.Items ?? new List<KeyValuePair<string, string>>())
						{
							var t = item.Value != null ? w.Take(web, enabled) : null;
							if (t != null) { t.Href = item.Value; t.Text = item.Key; }
							w.Line(depth + 1, t, (item.Value != null ? "link " : "") + Q(item.Key));
						}
						return;
					}
				case BoxView box:
					if (HasTap(box))
						w.Line(depth, Tap(w, box, enabled, null), TypeName(box));
					return;
			}

			// Containers and other views.
			int inner = depth;
			if (view != null && HasTap(view))
			{
				FindImageSource(view, out var tapSource);
				var summary = Summary(view);
				w.Line(depth, Tap(w, view, enabled, summary.Length > 0 ? summary : tapSource), TypeName(view) + (tapSource != null ? " " + tapSource : "") + disabled);
				inner = depth + 1;
			}
			else if (view != null && FindImageSource(view, out var src))
			{
				w.Line(depth, null, TypeName(view) + " " + src);
			}
			else if (view is RefreshView rv && rv.IsRefreshing)
			{
				w.Line(depth, null, TypeName(rv) + " (refreshing)");
			}
			foreach (var child in Children(e))
				Walk(w, child, inner);
		}

		static IEnumerable<Element> Children(Element e)
		{
			if (e is Grid grid)
			{
				return grid.Children.Select((c, i) => (c, i))
					.OrderBy(x => Grid.GetRow(x.c)).ThenBy(x => Grid.GetColumn(x.c)).ThenBy(x => x.i)
					.Select(x => (Element)x.c).ToList();
			}
			return ((IElementController)e).LogicalChildren.ToList();
		}

		Target Tap(Writer w, Element element, bool enabled, string text)
		{
			var t = w.Take(element, enabled);
			if (t != null)
				t.Text = text;
			return t;
		}

		SearchBarRenderer SearchRenderer(SearchBar search)
		{
			if (s_searchRenderers.TryGetValue(search, out var r))
				return r;
			var type = Registrar.Registered.GetHandlerType(search.GetType()) ?? typeof(SearchBarRenderer);
			if (!typeof(SearchBarRenderer).IsAssignableFrom(type))
				type = typeof(SearchBarRenderer);
			r = (SearchBarRenderer)Activator.CreateInstance(type, Activity);
			s_searchRenderers.Add(search, r);
			r.SetElement(search);
			return r;
		}

		static bool HasTap(View v) => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

		static string LabelText(Label label)
		{
			string text = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;
			switch (label.TextTransform)
			{
				case TextTransform.Uppercase: return text?.ToUpperInvariant();
				case TextTransform.Lowercase: return text?.ToLowerInvariant();
				default: return text;
			}
		}

		/// <summary>The visible texts inside a view, for finding it by text.</summary>
		static string Summary(Element e)
		{
			var parts = new List<string>();
			void Collect(Element x)
			{
				if (x is VisualElement ve && !ve.IsVisible)
					return;
				switch (x)
				{
					case Label l: parts.Add(LabelText(l)); return;
					case Button b: parts.Add(b.Text); return;
					case Entry en: parts.Add(en.Placeholder); return;
				}
				foreach (var c in Children(x))
					Collect(c);
			}
			Collect(e);
			return string.Join(" ", parts.Where(p => !string.IsNullOrWhiteSpace(p)));
		}

		static bool FindImageSource(View view, out string text)
		{
			text = null;
			var prop = view.GetType().GetProperty("Source", BindingFlags.Instance | BindingFlags.Public);
			if (prop == null || prop.GetIndexParameters().Length > 0)
				return false;
			var value = prop.GetValue(view);
			if (value is ImageSource src)
				text = Source(src);
			else if (value is string s)
				text = s;
			else if (value == null && typeof(ImageSource).IsAssignableFrom(prop.PropertyType))
				text = "(none)";
			return text != null;
		}

		static string Source(ImageSource source)
		{
			switch (source)
			{
				case null: return "(none)";
				case FileImageSource f: return f.File;
				case UriImageSource u: return u.Uri?.ToString();
				case FontImageSource font: return "glyph " + Q(font.Glyph);
				case StreamImageSource _: return "(picture)";
				default: return source.GetType().Name;
			}
		}

		static string WebSource(WebViewSource source)
		{
			switch (source)
			{
				case UrlWebViewSource u: return u.Url;
				case HtmlWebViewSource h: return "(html " + (h.Html?.Length ?? 0) + " chars)";
				default: return "(none)";
			}
		}

		static string TypeName(object o) => o.GetType().Name;

		static string Q(string s) => "\"" + (s ?? "").Replace("\r\n", " / ").Replace("\n", " / ").Replace("\r", " / ") + "\"";

		// ---------------------------------------------------------------- commands

		static bool IsCommand(string line, string name) => line.Equals(name, StringComparison.OrdinalIgnoreCase);

		string Execute(string line)
		{
			if (line.Length == 0 || IsCommand(line, "show"))
				return null;
			var space = line.IndexOf(' ');
			var verb = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
			var rest = space < 0 ? "" : line.Substring(space + 1).Trim();
			switch (verb)
			{
				case "quit":
					HasQuit = true;
					return "Bye." + Environment.NewLine;
				case "back":
					return Back();
				case "tap":
					{
						if (rest == "0")
						{
							var top = PopupNavigation.Instance.PopupStack.LastOrDefault();
							if (top == null || _fileChooser != null)
								return "Nothing to tap: 0";
							_ = top.SendBackgroundClick();
							return null;
						}
						var t = Find(rest, true);
						return t == null ? "Nothing to tap: " + rest : DoTap(t);
					}
				case "type":
					{
						var (target, text) = SplitTarget(rest);
						if (target == null)
							return "Usage: type N TEXT";
						return DoType(target, text);
					}
				case "pick":
					{
						var (target, value) = SplitTarget(rest);
						if (target == null)
							return "Usage: pick N VALUE";
						return DoPick(target, value);
					}
				case "scan":
					return MobileBarcodeScanner.Give(rest) ? null : "No scan is waiting for a code.";
				case "notify":
					if (!int.TryParse(rest.TrimStart('#'), out var id))
						return "Usage: notify ID";
					if (!LocalNotificationCenter.Current.Shown.Any(n => n.NotificationId == id))
						return "No notification #" + id + ".";
					LocalNotificationCenter.Current.Tap(id);
					return null;
				default:
					return "Commands: tap N | tap TEXT | type N TEXT | pick N VALUE | back | scan CODE | notify ID | show | quit";
			}
		}

		(Target, string) SplitTarget(string rest)
		{
			var space = rest.IndexOf(' ');
			var first = space < 0 ? rest : rest.Substring(0, space);
			var text = space < 0 ? "" : rest.Substring(space + 1);
			return (Find(first, false), text);
		}

		/// <summary>A numbered view by its number, or (for taps) by its text: exact first, then the first that contains it.</summary>
		Target Find(string key, bool byText)
		{
			if (int.TryParse(key, out var n))
				return n >= 1 && n <= _targets.Count ? _targets[n - 1] : null;
			if (!byText || key.Length == 0)
				return null;
			return _targets.FirstOrDefault(t => string.Equals(t.Text?.Trim(), key, StringComparison.OrdinalIgnoreCase))
				?? _targets.FirstOrDefault(t => t.Text != null && t.Text.IndexOf(key, StringComparison.OrdinalIgnoreCase) >= 0);
		}

		string DoTap(Target t)
		{
			if (t.Href != null)
				return FollowLink((WebView)t.Element, t.Href);
			if (t.Span != null)
			{
				foreach (var g in t.Span.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
					g.SendTapped((View)t.Element);
				return null;
			}
			switch (t.Element)
			{
				case Button b:
					b.SendPressed();
					b.SendReleased();
					b.SendClicked();
					return null;
				case ImageButton ib:
					ib.SendPressed();
					ib.SendReleased();
					ib.SendClicked();
					return null;
				case Switch sw:
					sw.IsToggled = !sw.IsToggled;
					return null;
				case CheckBox cb:
					cb.IsChecked = !cb.IsChecked;
					return null;
				case InputView iv when !HasTap(iv):
					return "Type into it: type " + t.Number + " TEXT";
				case DatePicker _:
					return "Choose with: pick " + t.Number + " VALUE";
				case View v:
					foreach (var g in v.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
						g.SendTapped(v);
					return null;
			}
			return "That cannot be tapped.";
		}

		string DoType(Target t, string text)
		{
			switch (t.Element)
			{
				case Entry _:
				case Editor _:
				case SearchBar _:
					((InputView)t.Element).Text = text;
					var sr = t.Element is SearchBar sb ? SearchRenderer(sb) : null;
					if (sr?.Control != null)
						sr.Control.Query = text;
					return null;
			}
			return "Nothing to type into at " + t.Number + ".";
		}

		string DoPick(Target t, string value)
		{
			if (!(t.Element is DatePicker dp))
				return "Nothing to pick at " + t.Number + ".";
			if (!DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
				return "Give a date like 2025-01-31.";
			if (date < dp.MinimumDate || date > dp.MaximumDate)
				return "The date must be between " + dp.MinimumDate.ToString("yyyy-MM-dd") + " and " + dp.MaximumDate.ToString("yyyy-MM-dd") + ".";
			dp.Date = date.Date;
			return null;
		}

		/// <summary>The back key: the top popup first, then the modal stack, then the page (each may refuse through OnBackButtonPressed).</summary>
		string Back()
		{
			if (Rg.Plugins.Popup.Popup.SendBackPressed())
				return null;
			var main = Application.MainPage;
			if (main == null)
				return null;
			var modals = main.Navigation.ModalStack;
			if (modals.Count > 0)
			{
				if (!modals[modals.Count - 1].SendBackButtonPressed())
					_ = main.Navigation.PopModalAsync();
				return null;
			}
			if (!main.SendBackButtonPressed())
				return "Back: nothing to go back to (Android would close the app here).";
			return null;
		}

		// ---------------------------------------------------------------- web views

		/// <summary>What a web view shows: the page at its address as the phone's browser got it, as text lines and links (Value = address) in page order.</summary>
		sealed class WebContent
		{
			public string Source;
			public string Url;
			public readonly List<KeyValuePair<string, string>> Items = new List<KeyValuePair<string, string>>();
		}

		static readonly ConditionalWeakTable<WebView, WebContent> s_webContent = new ConditionalWeakTable<WebView, WebContent>();
		static readonly System.Net.Http.HttpClient s_http = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(15) };

		/// <summary>The page a web view shows; a new Source address is loaded.</summary>
		static WebContent Browse(WebView web)
		{
			var url = (web.Source as UrlWebViewSource)?.Url;
			if (string.IsNullOrEmpty(url))
				return null;
			if (!s_webContent.TryGetValue(web, out var content) || content.Source != url)
			{
				content = new WebContent { Source = url };
				s_webContent.AddOrUpdate(web, content);
				Load(content, url);
			}
			return content;
		}

		/// <summary>Fetches the page (only addresses on this machine are reached) and keeps its text and links; false when it could not be had.</summary>
		static bool Load(WebContent content, string url)
		{
			content.Url = url;
			content.Items.Clear();
			string html;
			try
			{
				var uri = new Uri(url);
				if (!uri.IsLoopback)
					throw new InvalidOperationException("not on this machine");
				html = Task.Run(async () => await (await s_http.GetAsync(uri)).Content.ReadAsStringAsync()).GetAwaiter().GetResult();
			}
			catch (Exception)
			{
				content.Items.Add(new KeyValuePair<string, string>("Web page not available: " + url, null));
				return false;
			}
			const RegexOptions opts = RegexOptions.Singleline | RegexOptions.IgnoreCase;
			var body = Regex.Match(html, @"<body[^>]*>(.*)</body>", opts);
			var text = Regex.Replace(body.Success ? body.Groups[1].Value : html, @"<(script|style)[^>]*>.*?</\1>", "", opts);
			string Plain(string s) => System.Net.WebUtility.HtmlDecode(Regex.Replace(s, "<[^>]+>", ""));
			void AddText(string s)
			{
				s = Regex.Replace(s, @"<(br|/p|/li|/h\d|/div|/tr|/ul|/ol)[^>]*>", "\n", opts);
				foreach (var line in Plain(s).Split('\n'))
					if (!string.IsNullOrWhiteSpace(line))
						content.Items.Add(new KeyValuePair<string, string>(line.Trim(), null));
			}
			int at = 0;
			foreach (Match m in Regex.Matches(text, @"<a\s[^>]*href\s*=\s*[""']([^""']*)[""'][^>]*>(.*?)</a>", opts))
			{
				AddText(text.Substring(at, m.Index - at));
				at = m.Index + m.Length;
				var href = new Uri(new Uri(url), System.Net.WebUtility.HtmlDecode(m.Groups[1].Value)).AbsoluteUri;
				content.Items.Add(new KeyValuePair<string, string>(Plain(m.Groups[2].Value).Trim(), href));
			}
			AddText(text.Substring(at));
			return true;
		}

		/// <summary>A tap on a link: the web view reports Navigating (the app may cancel it), then loads the address and reports Navigated.</summary>
		static string FollowLink(WebView web, string href)
		{
			var args = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = href }, href);
			((IWebViewController)web).SendNavigating(args);
			if (args.Cancel || !s_webContent.TryGetValue(web, out var content))
				return null;
			bool loaded = Load(content, href);
			((IWebViewController)web).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = href }, href,
				loaded ? WebNavigationResult.Success : WebNavigationResult.Failure));
			return null;
		}

		// ---------------------------------------------------------------- file chooser

		Task<string> ChooseFile()
		{
			var tcs = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
			_fileChooser = tcs;
			return tcs.Task;
		}

		string AnswerFileChooser(string answer)
		{
			var tcs = _fileChooser;
			if (answer.Length == 0 || IsCommand(answer, "cancel") || IsCommand(answer, "back"))
			{
				_fileChooser = null;
				tcs.TrySetResult(null);
				return "File chooser cancelled.";
			}
			var folder = Environment.GetEnvironmentVariable("PHONE_STORAGE");
			var path = Path.GetFullPath(Path.Combine(Path.GetFullPath(string.IsNullOrEmpty(folder) ? "phone-storage" : folder), answer));
			if (!File.Exists(path))
				return "No such file: " + path + " (type another path, or cancel)";
			_fileChooser = null;
			tcs.TrySetResult(path);
			return null;
		}
	}
}
