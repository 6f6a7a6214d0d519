/*
 * Exercises the OLAP manager's toolbar, KPI image, localization and flags-editor features through
 * xUnit facts and theories. Each test builds its own manager from Sample, or its own settings, and
 * checks what they produce. Small helper classes supply what the code under test asks for.
 * FakeToolbar counts invalidations, and FakeSite serves it as IToolbarControl. Host owns
 * OlapToolbarSettings and forwards IToolbarClient to them, while FakeEditorHost passes the
 * drop-down list to a callback so a test can read and tick its items. Localization tests write XML
 * to a per-instance temporary folder or to memory streams, and Call reaches members that are not
 * public through reflection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
using TeldaTix;
using Xunit;

namespace Tests
{
	public class ToolbarLocalizationTests : IDisposable
	{
		/// <summary>
		/// Each instance creates a uniquely named folder under the temp path, and xUnit builds a
		/// new instance per test, so files from different tests never collide; Dispose deletes the
		/// folder with its contents.
		/// </summary>
		private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "tlt-" + Guid.NewGuid().ToString("N"))).FullName;
		public void Dispose() => Directory.Delete(dir, true);

		// The host's toolbar control, offered as a service by the manager.
		private class FakeToolbar : IToolbarClient, IToolbarControl
		{
			public string ToolbarClientID => "bar";
			/// <summary>
			/// It has no commands and a null provider, so the toolbar contributes nothing itself;
			/// it only has to be found through a site or the manager.
			/// </summary>
			public IEnumerable<ICommand> Commands => new ICommand[0];
			public int GroupOrderBase => 0;
			public bool IsChanged { get; set; }
			public ITollbarClientProvider ToolbarClientProvider => null;
			/// <summary>
			/// Counts Invalidate calls so the siting theory can check how often the owner asked the
			/// toolbar to refresh.
			/// </summary>
			public int Invalidated;
			public void Invalidate() => Invalidated++;
		}

		// A control that keeps its toolbar commands in settings it owns.
		private class Host : Control, IToolbarClient
		{
			public readonly OlapToolbarSettings Settings;
			/// <summary>
			/// The settings get the Host as their owner; the siting theory expects changes to the
			/// settings to reach the toolbar of this Host's site.
			/// </summary>
			public Host() { Settings = new OlapToolbarSettings(this); }
			/// <summary>
			/// Every IToolbarClient member is forwarded to the owned settings through S, so to a
			/// toolbar the Host looks just like its settings.
			/// </summary>
			private IToolbarClient S => Settings;
			string IToolbarClient.ToolbarClientID => S.ToolbarClientID;
			IEnumerable<ICommand> IToolbarClient.Commands => S.Commands;
			int IToolbarClient.GroupOrderBase => S.GroupOrderBase;
			bool IToolbarClient.IsChanged { get => S.IsChanged; set => S.IsChanged = value; }
		}

		private class FakeSite : ISite
		{
			public FakeToolbar Bar;
			public IComponent Component { get; set; }
			public IContainer Container => null;
			public bool DesignMode { get; set; }
			public string Name { get; set; }
			/// <summary>
			/// Serves only IToolbarControl; any other service request returns null.
			/// </summary>
			public object GetService(Type t) => t == typeof(IToolbarControl) ? Bar : null;
		}

		// The property grid's host: hands the drop-down to a callback and gives the grid's context.
		private class FakeEditorHost : IWindowsFormsEditorService, IServiceProvider, ITypeDescriptorContext
		{
			public Action<CheckedListBox> OnDropDown;
			public PropertyDescriptor PropertyDescriptor { get; set; }
			/// <summary>
			/// Returns itself for IWindowsFormsEditorService and null for everything else, so an
			/// editor asking this context for that service gets this host.
			/// </summary>
			public object GetService(Type t) => t == typeof(IWindowsFormsEditorService) ? this : null;
			/// <summary>
			/// Instead of showing a window, this casts the drop-down to CheckedListBox and runs
			/// OnDropDown inside the call, so a test can inspect and tick items while the editor
			/// waits.
			/// </summary>
			public void DropDownControl(Control control) => OnDropDown((CheckedListBox)control);
			public void CloseDropDown() { }
			public DialogResult ShowDialog(Form dialog) => DialogResult.None;
			public IContainer Container => null;
			public object Instance => null;
			public void OnComponentChanged() { }
			public bool OnComponentChanging() => true;
		}

		/// <summary>
		/// Text and tip derive from the id: Cmd("a") has text "a text" and tip "a tip". The image
		/// argument is null.
		/// </summary>
		private static OlapToolbarCommand Cmd(string id, bool visible = true)
		{
			return new OlapToolbarCommand(id, null, id + " text", id + " tip") { Visible = visible };
		}

		// The manager's saved localization, as text.
		private static string Saved(OlapManager m)
		{
			// Reading from a fresh stream over ms.ToArray() means the result does not depend on
			// where SaveXml leaves the position of ms.
			var ms = new MemoryStream();
			m.LocalizationManager.SaveXml(ms);
			return new StreamReader(new MemoryStream(ms.ToArray())).ReadToEnd();
		}

		/// <summary>
		/// The label is added before the button, so the assertions can read them as Controls[0] and
		/// Controls[1].
		/// </summary>
		private static Form SmallForm()
		{
			var f = new Form { Name = "form1", Text = "Window" };
			f.Controls.Add(new Label { Name = "label1", Text = "Hello" });
			f.Controls.Add(new Button { Name = "button1", Text = "OK" });
			return f;
		}

		private static Stream Xml(string xml) => new MemoryStream(Encoding.UTF8.GetBytes(xml));

		// LocalizeControl(Recursive) are internal and the writer of their node format is private.
		private static object Call(LocalizationManager lm, string method, params object[] args)
		{
			// Finds the method by name and argument types. A Control argument is matched as
			// typeof(Control), so a Form or Button fits a Control parameter, while other arguments
			// use their exact runtime type. With no arguments, the empty type array selects the
			// parameterless overload.
			return typeof(LocalizationManager).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public,
				null, args.Select(a => a is Control ? typeof(Control) : a.GetType()).ToArray(), null).Invoke(lm, args);
		}

		[Fact]
		public void ToolbarCommandsShowAndExecuteAndToolbarControlIsOffered()
		{
			OlapManager m = Sample.Manager();
			string got = null, raised = null;
			object sender = null;
			// The first argument is a callback that receives the Execute parameter; the Execute
			// event also reports the command name, with the command as sender.
			var run = new OlapToolbarCommand(p => got = p, "Run", null, "Run", "Runs");
			run.Execute += (s, e) => { sender = s; raised = e.CommandName; };
			m.ToolbarSettings.Commands.Add(run);
			m.ToolbarSettings.Commands.Add(new OlapToolbarSeparator());
			m.ToolbarSettings.Commands.Add(new OlapToolbarSpacer());
			m.ToolbarSettings.Commands.Add(Cmd("Hidden", false));

			// The expected view is a group separator, run, the separator command, and the spacer;
			// the hidden command is left out.
			var view = ((IToolbarClient)m).Commands.ToList();
			Assert.Equal(4, view.Count);
			Assert.True(view[0].IsSeparator);
			Assert.Same(run, view[1]);
			Assert.True(view[2].IsSeparator);
			Assert.True(view[3].IsSpace);

			view[1].Execute("p1");
			Assert.Equal("p1", got);
			Assert.Equal("Run", raised);
			Assert.Same(run, sender);

			var bar = new FakeToolbar();
			// Registering a toolbar control makes the manager serve it as IToolbarControl, and
			// unregistering makes the lookup return null again.
			m.RegisterToolbarClient(bar);
			Assert.Same(bar, ((IServiceProvider)m).GetService(typeof(IToolbarControl)));
			m.UnRegisterToolbarClient(bar);
			Assert.Null(((IServiceProvider)m).GetService(typeof(IToolbarControl)));
		}

		[Fact]
		public void ManagerStringsSaveAndEditedCopyRenamesCurrentReport()
		{
			OlapManager m = Sample.Manager();
			m.LocalizableStrings.SortingText = "MySorting";
			m.LocalizableStrings.CurrentReportName = "ReportA";
			string file = Path.Combine(dir, "out.xml");
			m.LocalizationManager.SaveXml(file);
			Assert.Contains("MySorting", File.ReadAllText(file));

			// The saved XML is rewritten as UTF-16 with the report renamed. After LoadXml and
			// LoadControls, the current report is expected to carry the new name and to be found
			// under it.
			File.WriteAllText(file, Saved(m).Replace("ReportA", "ReportB"), Encoding.Unicode);
			m.LocalizationManager.LoadXml(file);
			m.LocalizationManager.LoadControls();
			Assert.Equal("ReportB", m.CurrentOlapReport.Name);
			Assert.NotNull(m.OlapReports.FindByName("ReportB"));
		}

		[Fact]
		public void KpiImagesAreAddedFoundAndDeleted()
		{
			OlapManager m = Sample.Manager();
			m.AddKpiImage("Growth", "Arrows", 0, 10, "up.png");
			m.AddKpiImage("Growth", "Arrows", -10, -1, "down.png");
			// Lookups ignore case in both names and pick the image whose range holds the number: 5
			// falls in 0..10 and -3 in -10..-1.
			Assert.Equal("up.png", m.GetKpiImage("GROWTH", "arrows", 5));
			Assert.Equal("down.png", m.GetKpiImage("growth", "Arrows", -3));
			m.DeleteKpiImage("Growth", "Arrows", 0, 10);
			// Deleting one range keeps the others, and a lookup with no match returns an empty
			// string.
			Assert.Equal("", m.GetKpiImage("Growth", "Arrows", 5));
			Assert.Equal("down.png", m.GetKpiImage("Growth", "Arrows", -3));
			m.DeleteKpiImages("Growth", "Arrows");
			Assert.Equal("", m.GetKpiImage("Growth", "Arrows", -3));
		}

		[Fact]
		public void DesignerLoaderLoadsWhenApplicationGoesIdle()
		{
			var s = new OlapDesignerLoaderService();
			int raised = 0;
			s.LoadComplete += (o, e) => raised++;
			Assert.False(s.Loaded);
			// After two idle events the service is loaded and LoadComplete has fired once, so a
			// later idle does not load again.
			Application.RaiseIdle(EventArgs.Empty);
			Application.RaiseIdle(EventArgs.Empty);
			Assert.True(s.Loaded);
			Assert.Equal(1, raised);
		}

		[Theory]
		[InlineData(NamedSetPlacement.InDimensionFolder, new[] { NamedSetPlacement.InDimensionFolder, NamedSetPlacement.InNamedSetsFolder }, NamedSetPlacement.InDimensionFolder | NamedSetPlacement.InNamedSetsFolder)]
		[InlineData(NamedSetPlacement.InDimensionFolder | NamedSetPlacement.InNamedSetsFolder, new NamedSetPlacement[0], NamedSetPlacement.Hidden)]
		public void ShowNamedSetsEditorTicksCurrentFlagsAndReturnsTheirOr(NamedSetPlacement current, NamedSetPlacement[] tick, NamedSetPlacement expected)
		{
			PropertyDescriptor prop = TypeDescriptor.GetProperties(typeof(CubeBrowserSettings))["ShowNamedSets"];
			var editor = Assert.IsType<FlagsEnumUITypeEditor>(prop.GetEditor(typeof(UITypeEditor)));
			var host = new FakeEditorHost { PropertyDescriptor = prop };
			List<object> items = null, ticked = null;
			// Records the listed items and the ones already ticked, then ticks exactly the flags
			// in tick.
			host.OnDropDown = box =>
			{
				items = box.Items.Cast<object>().ToList();
				ticked = box.CheckedItems.Cast<object>().ToList();
				for (int i = 0; i < box.Items.Count; i++)
					box.SetItemChecked(i, tick.Contains((NamedSetPlacement)box.Items[i]));
			};
			Assert.Equal(UITypeEditorEditStyle.DropDown, editor.GetEditStyle(host));
			object result = editor.EditValue(host, host, current);
			Assert.Equal(new object[] { NamedSetPlacement.InDimensionFolder, NamedSetPlacement.InNamedSetsFolder }, items);
			// The pre-ticked items are expected to be the flags set in current; for example,
			// InDimensionFolder alone ticks just that item.
			Assert.Equal(items.Where(f => (current & (NamedSetPlacement)f) != 0), ticked);
			// The result is the OR of the ticked flags; in the second row nothing is ticked, and
			// the result is expected to be Hidden.
			Assert.Equal(expected, result);
		}

		[Theory]
		[InlineData(ToolbarSeparatorPlacement.BeforeGroup, true, "a,-b,c", "|ac")]
		[InlineData(ToolbarSeparatorPlacement.AfterGroup, true, "a,-b,c", "ac|")]
		[InlineData(ToolbarSeparatorPlacement.None, true, "a,-b,c", "ac")]
		[InlineData(ToolbarSeparatorPlacement.BeforeGroup, true, "-a,-b", "")]
		[InlineData(ToolbarSeparatorPlacement.BeforeGroup, false, "a,c", "")]
		public void ToolbarViewShowsVisibleCommandsWithTheGroupSeparator(ToolbarSeparatorPlacement placement, bool show, string commands, string expected)
		{
			var settings = new OlapToolbarSettings(new FakeToolbar()) { SeparatorPlacement = placement, ShowInToolbar = show };
			// A leading '-' marks a hidden command. "a,-b,c" leaves a and c visible, shown as
			// "|ac" with the separator before the group, "ac|" after it, or "ac" with none.
			foreach (string c in commands.Split(','))
				settings.Commands.Add(Cmd(c.TrimStart('-'), !c.StartsWith("-")));
			var view = ((IToolbarClient)settings).Commands;
			// When every command is hidden, or ShowInToolbar is false, the view is empty and no
			// separator appears.
			Assert.Equal(expected, string.Concat(view.Select(c => c.IsSeparator ? "|" : c.CommandID)));
			// Separators generated for the group report the settings as their owner.
			Assert.All(view.Where(c => c.IsSeparator), c => Assert.Same(settings, c.Owner));
		}

		[Fact]
		public void CommandCollectionGivesAndTakesTheOwner()
		{
			OlapManager m = Sample.Manager();
			ICommand a = Cmd("a"), b = Cmd("b");
			OlapToolbarCommandCollection cmds = m.ToolbarSettings.Commands;
			cmds.Add(a);
			cmds.Insert(0, b);
			Assert.Same(m, a.Owner);
			Assert.Same(m, b.Owner);
			// Replacing an item through the indexer clears the old item's owner and makes the
			// manager the owner of the new item.
			cmds[1] = Cmd("c");
			Assert.Null(a.Owner);
			Assert.Same(m, cmds[1].Owner);
			// Remove clears the owner again, just as Clear does for b below.
			cmds.Add(a);
			cmds.Remove(a);
			Assert.Null(a.Owner);
			cmds.Clear();
			Assert.Null(b.Owner);
			// Adding a non-command object through the non-generic IList throws ArgumentException,
			// and the collection stays empty after the Clear.
			Assert.Throws<ArgumentException>(() => ((System.Collections.IList)cmds).Add("x"));
			Assert.Equal(0, cmds.Count);
		}

		[Fact]
		public void RegisteredClientsAreListedBeforeTheManagerUntilUnregistered()
		{
			OlapManager m = Sample.Manager();
			var provider = (ITollbarClientProvider)m;
			var client = new OlapToolbarSettings(new FakeToolbar());
			m.RegisterToolbarClient(client);
			// Registering the same client twice lists it once, and registered clients come before
			// the manager itself in ToolbarClients.
			m.RegisterToolbarClient(client);
			Assert.Equal(new IToolbarClient[] { client, m }, provider.ToolbarClients);
			// Registration is expected to mark the manager as changed.
			Assert.True(((IToolbarClient)m).IsChanged);
			m.UnRegisterToolbarClient(client);
			Assert.Equal(new IToolbarClient[] { m }, provider.ToolbarClients);

			FakeToolbar first = new FakeToolbar(), second = new FakeToolbar();
			m.RegisterToolbarClient(first);
			m.RegisterToolbarClient(second);
			// With two toolbar controls registered, the service lookup returns the later one.
			Assert.Same(second, ((IServiceProvider)m).GetService(typeof(IToolbarControl)));
		}

		[Theory]
		[InlineData(false, 1)]
		[InlineData(true, 2)]
		public void SitedOwnerInvalidatesTheToolbarControlOfItsSite(bool designMode, int expected)
		{
			var bar = new FakeToolbar();
			var owner = new Host();
			owner.Site = new FakeSite { Component = owner, Bar = bar, DesignMode = designMode };
			OlapToolbarCommand c = Cmd("a");
			owner.Settings.Commands.Add(c);
			owner.Settings.SeparatorPlacement = ToolbarSeparatorPlacement.None;
			c.Text = "changed";
			// Across adding the command, changing the placement and changing the text, the site's
			// toolbar is expected to be invalidated once outside design mode and twice in design
			// mode.
			Assert.Equal(expected, bar.Invalidated);
		}

		[Theory]
		[InlineData("Growth", "Faces", 5, "smile.png")]
		[InlineData("growth", "STARS", 5, "up2.png")]
		[InlineData("Growth", "Arrows", 15, "high.png")]
		[InlineData("Growth", "Arrows", 50, "")]
		[InlineData("Margin", "Arrows", 5, "")]
		public void KpiLookupFallsBackToTheFirstSetAndIsEmptyWhenNothingFits(string expression, string graphics, int number, string expected)
		{
			OlapManager m = Sample.Manager();
			m.AddKpiImage("Growth", "Arrows", 0, 10, "up.png");
			// This range is given high end first (20, then 11), yet 15 is still expected to match
			// it.
			m.AddKpiImage("Growth", "Arrows", 20, 11, "high.png");
			// Re-adding 0..10 replaces up.png, as the STARS row shows: an unknown graphics name
			// falls back to the expression's first set, Arrows, where 5 then yields up2.png.
			m.AddKpiImage("Growth", "Arrows", 0, 10, "up2.png");
			m.AddKpiImage("Growth", "Faces", 0, 10, "smile.png");
			Assert.Equal(expected, m.GetKpiImage(expression, graphics, number));
		}

		[Fact]
		public void DeleteKpiImageEmptiesTheSetWhileDeleteKpiImagesDropsIt()
		{
			OlapManager m = Sample.Manager();
			m.AddKpiImage("Growth", "Arrows", 0, 10, "up.png");
			m.AddKpiImage("Growth", "Faces", 0, 10, "smile.png");
			m.DeleteKpiImage("GROWTH", "faces", 0, 10);
			// DeleteKpiImage matches names without case and empties Faces, but the set remains, so
			// the lookup finds it and returns an empty string.
			Assert.Equal("", m.GetKpiImage("Growth", "Faces", 5));
			m.DeleteKpiImages("Growth", "FACES");
			// Once DeleteKpiImages drops Faces, the lookup falls back to the first set, Arrows,
			// and returns up.png.
			Assert.Equal("up.png", m.GetKpiImage("Growth", "Faces", 5));
			// Deleting from an expression that has no images is expected to finish without
			// throwing.
			m.DeleteKpiImage("Margin", "Faces", 0, 10);
			m.DeleteKpiImages("Margin", "Faces");
		}

		[Fact]
		public void EnabledLoadsTheFileOfTheCurrentUiCulture()
		{
			OlapManager m = Sample.Manager();
			m.LocalizableStrings.CurrentReportName = "ReportA";
			foreach (string c in new[] { "de-DE", "fr-FR" })
				File.WriteAllText(Path.Combine(dir, "T." + c + ".xml"), Saved(m).Replace("ReportA", "Report " + c), Encoding.Unicode);
			CultureInfo old = Thread.CurrentThread.CurrentUICulture;
			try
			{
				m.LocalizationManager.CultureXmlPath = Path.Combine(dir, "T.{0}.xml");
				Thread.CurrentThread.CurrentUICulture = new CultureInfo("fr-FR");
				// Setting Enabled loads the file whose culture name fills the {0} in
				// CultureXmlPath; setting it again after the culture changes reloads from the new
				// file.
				m.LocalizationManager.Enabled = true;
				Assert.Equal("Report fr-FR", m.CurrentOlapReport.Name);
				Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-DE");
				m.LocalizationManager.Enabled = true;
				Assert.Equal("Report de-DE", m.CurrentOlapReport.Name);
			}
			finally
			{
				// Restores the thread's UI culture so later tests run with the culture they
				// started with.
				Thread.CurrentThread.CurrentUICulture = old;
			}
		}

		[Theory]
		[InlineData(false, false, "Hello", "OK", "Inner")]
		[InlineData(true, false, "Hallo", "Gut", "Inner")]
		[InlineData(true, true, "Hallo", "Typed", "Typed")]
		public void LocalizeControlAppliesTheFormNodeAndRecursiveAlsoItsTypeNodes(bool enabled, bool recursive, string label, string button, string inner)
		{
			var lm = new LocalizationManager { CultureXmlPath = "" };
			var doc = new XmlDocument();
			XmlNode root = doc.AppendChild(doc.CreateElement("Root"));
			Form f = SmallForm();
			var panel = new Panel { Name = "panel1" };
			panel.Controls.Add(new Button { Name = "button2", Text = "Inner" });
			f.Controls.Add(panel);
			// The form's node and a node for every Button, as the manager writes them.
			XmlNode form = root.AppendChild((XmlNode)Call(lm, "SaveControl", doc, f));
			// A Button node, built from an unnamed button with text "Typed", is nested under the
			// form node. Only the recursive call is expected to apply it, to button1 and to
			// button2 inside the panel.
			form.AppendChild((XmlNode)Call(lm, "SaveControl", doc, new Button { Text = "Typed" }));
			// Hello and OK are replaced with German words, and a comment node is put ahead of the
			// form node. With localization disabled, every text stays as it was.
			lm.LoadXml(Xml(doc.OuterXml.Replace("<Root>", "<Root><!-- edited -->").Replace("\"Hello\"", "\"Hallo\"").Replace("\"OK\"", "\"Gut\"")));
			lm.Enabled = enabled;
			Call(lm, recursive ? "LocalizeControlRecursive" : "LocalizeControl", f);
			Assert.Equal(new[] { label, button, inner }, new[] { f.Controls[0].Text, f.Controls[1].Text, panel.Controls[0].Text });
		}

		[Fact]
		public void SaveControlWritesNamedControlsOnceAndLoadControlAppliesThemEdited()
		{
			var lm = new LocalizationManager();
			var doc = new XmlDocument();
			var root = (XmlElement)doc.AppendChild(doc.CreateElement("Root"));
			Form f = SmallForm();
			f.Controls.Add(new Label { Text = "Unnamed" });
			lm.SaveControl(root, f);
			// Saving the same form twice leaves one node under root, and the unnamed label is not
			// written.
			lm.SaveControl(root, f);
			Assert.Equal(1, root.ChildNodes.Count);
			Assert.DoesNotContain("Unnamed", doc.OuterXml);
			// After loading the edited XML, LoadControl is expected to change the form and label
			// texts, while the unedited button keeps "OK".
			lm.LoadXml(Xml(doc.OuterXml.Replace("<Controls>", "<Controls><!-- edited -->").Replace("\"Hello\"", "\"Hallo\"").Replace("\"Window\"", "\"Fenster\"")));
			lm.LoadControl(f);
			Assert.Equal(new[] { "Fenster", "Hallo", "OK" }, new[] { f.Text, f.Controls[0].Text, f.Controls[1].Text });
		}

		[Fact]
		public void ClearedControlsRegisterAgain()
		{
			OlapManager m = Sample.Manager();
			m.LocalizableStrings.SortingText = "MySorting";
			// ClearControls is called by reflection with no arguments. The manager's strings then
			// leave the saved XML until the manager is registered again.
			Call(m.LocalizationManager, "ClearControls");
			Assert.DoesNotContain("MySorting", Saved(m));
			m.LocalizationManager.RegisterLocalizableControl(m);
			Assert.Contains("MySorting", Saved(m));
		}

		[Fact]
		public void DisposedLocalizationManagerSavesNoStrings()
		{
			OlapManager m = Sample.Manager();
			m.LocalizableStrings.SortingText = "MySorting";
			// Saved still works after Dispose, but the manager's strings are no longer in its
			// output.
			m.Dispose();
			Assert.DoesNotContain("MySorting", Saved(m));
		}

		[Flags]
		public enum Sides { None = 0, Left = 1, Right = 2, Both = 3, Top = 4 }

		[Fact]
		public void FlagsEditorLeavesOutCombinedMembersAndNeedsAnEnumAndItsService()
		{
			var editor = new FlagsEnumUITypeEditor();
			var host = new FakeEditorHost();
			List<object> items = null, ticked = null;
			host.OnDropDown = box =>
			{
				items = box.Items.Cast<object>().ToList();
				ticked = box.CheckedItems.Cast<object>().ToList();
				// Ticks the third listed item, Top.
				box.SetItemChecked(2, true);
			};
			// Starting from Both, Left and Right are pre-ticked, and adding Top gives Both | Top.
			Assert.Equal(Sides.Both | Sides.Top, editor.EditValue(null, host, Sides.Both));
			Assert.Equal(new object[] { Sides.Left, Sides.Right, Sides.Top }, items);
			Assert.Equal(new object[] { Sides.Left, Sides.Right }, ticked);
			// A provider without IWindowsFormsEditorService gets the value back unchanged, and so
			// does a value that is not an enum.
			Assert.Equal(Sides.Left, editor.EditValue(null, new System.ComponentModel.Design.ServiceContainer(), Sides.Left));
			Assert.Equal("x", editor.EditValue(null, host, "x"));
		}
	}
}
