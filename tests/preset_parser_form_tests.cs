/*
 * Drives the preset window end to end by setting its text boxes and radio buttons, clicking its
 * buttons and reading back the log list box, the cfg it saves and the xml it writes. The
 * constructor gives each test a fresh temporary folder as the current directory, and Dispose
 * removes it, so a cfg made with write is what the form finds on start. generate feeds an ini and
 * presses Go!, values pulls the setting lines out of the written xml, and answer_dialog answers
 * modal file and folder dialogs from a timer while the browse click blocks.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using preset_parser;

// Windows Forms under Mono takes one form at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Works the window as Main builds it, through its own controls, each test in a folder of its own
/// that is the current directory, where the form keeps its cfg.
/// </summary>
public class preset_parser_form_tests : IDisposable
{
  /// <summary>
  /// Captured when xUnit builds the class for a test, before the constructor changes it, so Dispose
  /// can put it back.
  /// </summary>
  readonly string start_directory = Environment.CurrentDirectory;
  /// <summary>
  /// A random name under the temp path, new for every test instance, so tests never see each
  /// other's cfg or xml.
  /// </summary>
  readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

  public preset_parser_form_tests()
  {
    Directory.CreateDirectory(folder);
    // Must happen before start in a test, or the form would read and save its cfg somewhere else.
    Environment.CurrentDirectory = folder;
  }

  public void Dispose()
  {
    // Restored first so the folder is no longer the working directory when it is deleted with
    // everything in it.
    Environment.CurrentDirectory = start_directory;
    Directory.Delete(folder, true);
  }

  // Every setting the form writes, in its order.
  static readonly string[] settings = {
    "r_frame_buffer_scale", "r_light_buffer_scale", "o_max_farplane", "r_fast_layer_min_distance",
    "cl_textureshrink", "cl_charactertextureshrink", "r_texture_lodding_shrink", "r_bloom",
    "r_bloom_atmospheric", "r_heatshimmer", "r_underwaterdistortion", "r_splashes",
    "splash_particles_enabled", "r_update_procedural_textures", "r_drawocean_quality",
    "r_envcube_updates", "r_reflections", "r_reflectionsinhouse", "r_particle_priority",
    "num_active_spell_results", "r_particlesinrelfections", "r_particlesinrelfectionsinhouse",
    "r_particle_lod_scale", "r_point_particle_max_size", "r_point_particle_near_plane",
    "r_light_priority", "r_max_torches", "r_torch_intensity", "r_max_lights", "r_light_spec",
    "r_rain_spec", "r_max_spec_lights", "r_light_bump_max_distance", "r_min_dir_ambient_intensity",
    "r_shadow_priority", "r_shadows", "r_shadows_torch", "r_shadows_characters",
    "r_shadows_on_flora", "r_shadows_other", "r_shadows_spec", "cl_lod_scale", "cl_lod_tridensity",
    "r_ec_max_lod0", "r_ec_max_lod1", "r_min_anim_update_rate", "r_anim_update_start",
    "r_initial_point_weight", "r_particle_cloth", "r_flora", "r_flora_displacement",
    "r_flora_radius_scale", "r_flora_density_scale" };

  static preset_parser_form start()
  {
    preset_parser_form form = new preset_parser_form();
    form.Show();
    // Lets the form finish loading, which reads the cfg and fills the log, before a test inspects
    // it.
    Application.DoEvents();
    return form;
  }

  static T find<T>(Form form, string name) where T : Control
  {
    // Searches nested controls too; with no match the [0] index throws, failing the test rather
    // than returning null.
    return (T)form.Controls.Find(name, true)[0];
  }

  static string[] log(Form form)
  {
    // The log items are taken to be strings; the cast throws if one is not.
    return find<ListBox>(form, "output_box").Items.Cast<string>().ToArray();
  }

  string write(string name, params string[] lines)
  {
    string path = Path.Combine(folder, name);
    // Overwrites any earlier file of that name, so a second generate replaces the ini.
    File.WriteAllLines(path, lines);
    return path;
  }

  /// <summary>Points the form at an ini holding these lines and at this folder, then presses Go!.</summary>
  void generate(Form form, params string[] ini_lines)
  {
    // The ini sits in the test folder and output goes to the same folder, so the xml lands beside
    // it.
    find<TextBox>(form, "file_location").Text = write("eq2_recent.ini", ini_lines);
    find<TextBox>(form, "output_location").Text = folder;
    find<Button>(form, "parse_button").PerformClick();
  }

  /// <summary>The name=value lines inside OnSet, each setting once, in the file's order.</summary>
  static string[] values(string xml)
  {
    // start points at the O of OnSet, so the first split piece is the opening OnSet=" line and is
    // skipped; end is where the attribute's closing quote meets ScrollExtent.
    int start = xml.IndexOf("OnSet=\""), end = xml.IndexOf("\" ScrollExtent=");
    return xml.Substring(start, end - start).Split('\n').Skip(1).Select(l => l.Trim()).Distinct().ToArray();
  }

  /// <summary>
  /// Clicks a "..." button and answers the dialog it opens, from a timer, by filling it and
  /// pressing its accept button. Whatever is still open at a later tick is cancelled, so that a
  /// dialog that does not take the answer fails the test rather than hanging it.
  /// </summary>
  static void answer_dialog(Form form, string browse_button, string accept, Action<Form> fill)
  {
    // Set inside the tick and checked once the dialog is gone, so a failing fill is rethrown on
    // the test's own call path.
    Exception failure = null;
    // Only the first tick fills and accepts; every later tick falls through to cancelling.
    bool answered = false;
    // A Forms timer ticks on the UI thread inside the dialog's modal loop, so the handler can
    // touch the dialog's controls directly.
    using (Timer timer = new Timer { Interval = 200 })
    {
      timer.Tick += (s, e) =>
      {
        // The last open form besides the main window is taken to be the dialog, or whatever it
        // opened on top of itself.
        Form top = Application.OpenForms.Cast<Form>().Where(f => f != form).LastOrDefault();
        if (top == null)
          return;
        Button[] buttons = top.Controls.OfType<Button>().ToArray();
        // Cancel when the form has one, else its first button; with no buttons at all First
        // throws.
        Button button = buttons.FirstOrDefault(b => b.Text == "Cancel") ?? buttons.First();
        if (!answered)
        {
          answered = true;
          // If fill or the accept lookup throws, button keeps the cancel choice, so the dialog
          // still closes and the error surfaces afterwards.
          try { fill(top); button = buttons.First(b => b.Text == accept); }
          catch (Exception ouch) { failure = ouch; }
        }
        // Clicked after this tick, so that the timer goes on ticking through what the click opens.
        top.BeginInvoke((Action)button.PerformClick);
      };
      timer.Start();
      // Blocks until the dialog closes while the timer ticks; leaving the using then stops and
      // disposes the timer.
      find<Button>(form, browse_button).PerformClick();
    }
    if (failure != null)
      throw failure;
  }

  [Fact]
  public void start_uses_defaults_without_cfg_and_restores_the_saved_choices()
  {
    using (preset_parser_form form = start())
    {
      Assert.Equal(new Size(16, 16), form.Icon.Size);
      // With no cfg in the new folder, the form logs the default message and starts on the kosmos
      // style.
      Assert.Contains("No configuration file exists. Using defaults.", log(form));
      Assert.True(find<RadioButton>(form, "kosmos_style").Checked);
    }

    // Each cfg line is a name, a space and a value, in the order exit writes them, with True and
    // False for the radio buttons.
    write("eq2ui_custompreset.cfg", "output_location /games/ui", "file_location /games/eq2_recent.ini",
      "kosmos_style False", "nedra_style False", "steelbottom_style True",
      "profile_1 False", "profile_2 False", "profile_3 True");
    using (preset_parser_form form = start())
    {
      // A cfg that reads cleanly leaves the log empty.
      Assert.Empty(log(form));
      Assert.Equal("/games/ui", find<TextBox>(form, "output_location").Text);
      Assert.Equal("/games/eq2_recent.ini", find<TextBox>(form, "file_location").Text);
      Assert.True(find<RadioButton>(form, "steelbottom_style").Checked);
      Assert.False(find<RadioButton>(form, "kosmos_style").Checked);
      Assert.True(find<RadioButton>(form, "profile_3").Checked);
      Assert.False(find<RadioButton>(form, "profile_1").Checked);
    }
  }

  [Fact]
  public void ini_browse_puts_the_chosen_file_in_file_location()
  {
    string ini = write("eq2_recent.ini", "r_bloom true");
    // The saved ini seeds the dialog, which then opens in this folder.
    write("eq2ui_custompreset.cfg", "file_location " + Path.Combine(folder, "old.ini"));
    using (preset_parser_form form = start())
    {
      // Types the ini's full path into the dialog's editable file name box; the exact-type check
      // skips derived combo boxes.
      answer_dialog(form, "input_browse", "Open", dialog =>
        dialog.Controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = ini);
      Assert.Equal(ini, find<TextBox>(form, "file_location").Text);
    }
  }

  [Fact]
  public void output_browse_puts_the_chosen_folder_in_output_location()
  {
    // Mono's folder dialog opens at the saved folder only under the home folder.
    string home = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), Path.GetRandomFileName());
    // Created under home so the dialog's tree shows a ui node below the saved folder.
    string ui = Directory.CreateDirectory(Path.Combine(home, "ui")).FullName;
    write("eq2ui_custompreset.cfg", "output_location " + home);
    try
    {
      using (preset_parser_form form = start())
      {
        answer_dialog(form, "output_browse", "OK", dialog =>
        {
          TreeView tree = dialog.Controls.OfType<TreeView>().First();
          // The tree opens with the saved home folder selected; expanding it loads its children so
          // the ui node can be found by text.
          tree.SelectedNode.Expand();
          tree.SelectedNode = tree.SelectedNode.Nodes.Cast<TreeNode>().First(n => n.Text == "ui");
        });
        Assert.Equal(ui, find<TextBox>(form, "output_location").Text);
      }
    }
    finally
    {
      // home lies outside the test folder, so Dispose would not remove it.
      Directory.Delete(home, true);
    }
  }

  [Fact]
  public void go_writes_the_preset_for_the_chosen_profile_and_style()
  {
    using (preset_parser_form form = start())
    {
      find<RadioButton>(form, "profile_2").Checked = true;
      find<RadioButton>(form, "nedra_style").Checked = true;
      generate(form, "r_bloom false", "cl_lod_scale 2");

      // Profile 2 picks the file name ending in 2.
      string[] lines = File.ReadAllLines(Path.Combine(folder, "eq2ui_custompreset2.xml"));
      Assert.Equal("<?xml version=\"1.0\" encoding=\"utf-8\"?>", lines[0]);
      Assert.StartsWith("<Checkbox BackgroundColor=\"#FFFFFF\" BackgroundOpacity=\"1.000\" LocalTooltip=\"Custom Preset 2\" Location=\"12,2\" Name=\"Custom2\" OnSet=\"Parent.Custom1.checked=false", lines[1]);
      string[] set = values(string.Join("\n", lines));
      // Every setting appears with exactly one value and in the listed order, including those
      // absent from the ini.
      Assert.Equal(settings, set.Select(v => v.Split('=')[0]));
      Assert.Contains("r_bloom=false", set);
      Assert.Contains("cl_lod_scale=2.0", set);
      // r_max_lights is not in the ini yet is still written, with 4.0.
      Assert.Contains("r_max_lights=4.0", set);
      // lines.Length - 2 is the closing Checkbox line; the last line holds the style element.
      Assert.EndsWith("\" ScrollExtent=\"10,15\" Size=\"10,15\" Style=\"CustomStyle\" TextColor=\"#EBDEAA\" Tooltip=\"Custom Preset 2\"></Checkbox>", lines[lines.Length - 2]);
      Assert.StartsWith("<CheckboxStyle DisabledTextStyle=\"/Fonts.FontZapf15\" Name=\"CustomStyle\"", lines[lines.Length - 1]);
      Assert.Equal("XML output complete.", log(form).Last());
    }
  }

  [Fact]
  public void exit_saves_the_current_choices_to_the_cfg()
  {
    // Not in a using, since the exit button is expected to dispose the form itself.
    preset_parser_form form = start();
    find<TextBox>(form, "output_location").Text = "/games/ui";
    find<TextBox>(form, "file_location").Text = "/games/eq2_recent.ini";
    find<RadioButton>(form, "nedra_style").Checked = true;
    find<RadioButton>(form, "profile_2").Checked = true;
    find<Button>(form, "exit_button").PerformClick();

    Assert.True(form.IsDisposed);
    // Both paths come first, then all three styles and all three profiles as True or False, the
    // order start reads them back in.
    Assert.Equal(new[] { "output_location /games/ui", "file_location /games/eq2_recent.ini",
      "kosmos_style False", "nedra_style True", "steelbottom_style False",
      "profile_1 False", "profile_2 True", "profile_3 False" },
      File.ReadAllLines(Path.Combine(folder, "eq2ui_custompreset.cfg")));
  }

  [Fact]
  public void values_are_normalised_and_unknown_keys_skipped()
  {
    using (preset_parser_form form = start())
    {
      generate(form, "r_frame_buffer_scale 2", "r_light_buffer_scale 0.75", "r_bloom true",
        "r_flora false", "o_max_farplane 100", "r_splashes 1", "r_shadows_magic 9", "r_max_lights 6 7");
      string[] set = values(File.ReadAllText(Path.Combine(folder, "eq2ui_custompreset1.xml")));
      // A whole number gets .0 appended while 0.75 is kept, and true and false pass through
      // unchanged.
      Assert.Contains("r_frame_buffer_scale=2.0", set);
      Assert.Contains("r_light_buffer_scale=0.75", set);
      Assert.Contains("r_bloom=true", set);
      Assert.Contains("r_flora=false", set);
      // o_max_farplane 100 comes back as 120.000000 and r_splashes 1 as 3.0, while the second run
      // shows 120 and 2 kept as 120.0 and 2.0.
      Assert.Contains("o_max_farplane=120.000000", set);
      Assert.Contains("r_splashes=3.0", set);
      // Everything after the first space is the value, so 6 7 stays whole and still gets .0.
      Assert.Contains("r_max_lights=6 7.0", set);
      Assert.DoesNotContain(set, v => v.StartsWith("r_shadows_magic"));
      Assert.Contains("Value \"r_shadows_magic\" unrecognized. Ignoring.", log(form));

      // Same profile, so this overwrites eq2ui_custompreset1.xml.
      generate(form, "o_max_farplane 120", "r_splashes 2");
      set = values(File.ReadAllText(Path.Combine(folder, "eq2ui_custompreset1.xml")));
      Assert.Contains("o_max_farplane=120.0", set);
      Assert.Contains("r_splashes=2.0", set);
    }
  }

  [Fact]
  public void profile_and_style_choose_the_file_and_its_attributes()
  {
    using (preset_parser_form form = start())
    {
      generate(form, "r_bloom true");
      string kosmos_1 = File.ReadAllText(Path.Combine(folder, "eq2ui_custompreset1.xml"));
      // The defaults, profile 1 and kosmos style, give location 4,7, size 14,15 and an OnSet that
      // unchecks Custom2 first.
      Assert.Contains("LocalTooltip=\"Custom Preset 1\" Location=\"4,7\" Name=\"Custom1\" OnSet=\"Parent.Custom2.checked=false", kosmos_1);
      Assert.Contains("ScrollExtent=\"14,15\" Size=\"14,15\" Style=\"CustomStyle\" TextColor=\"#EBDEAA\" Tooltip=\"Custom Preset 1\">", kosmos_1);

      find<RadioButton>(form, "profile_3").Checked = true;
      // Profile 3 with steelbottom gives location 39,2 and size 17,18, and its OnSet unchecks
      // Custom1 first.
      find<RadioButton>(form, "steelbottom_style").Checked = true;
      generate(form, "r_bloom true");
      string steel_3 = File.ReadAllText(Path.Combine(folder, "eq2ui_custompreset3.xml"));
      Assert.Contains("LocalTooltip=\"Custom Preset 3\" Location=\"39,2\" Name=\"Custom3\" OnSet=\"Parent.Custom1.checked=false", steel_3);
      Assert.Contains("ScrollExtent=\"17,18\" Size=\"17,18\" Style=\"CustomStyle\" TextColor=\"#EBDEAA\" Tooltip=\"Custom Preset 3\">", steel_3);
    }
  }

  [Fact]
  public void an_unreadable_ini_writes_no_file()
  {
    using (preset_parser_form form = start())
    {
      find<TextBox>(form, "file_location").Text = Path.Combine(folder, "missing.ini");
      find<TextBox>(form, "output_location").Text = folder;
      find<Button>(form, "parse_button").PerformClick();
      // The read error is the second-to-last log line, not the last.
      Assert.Equal("The file could not be read.", log(form)[log(form).Length - 2]);

      find<ListBox>(form, "output_box").Items.Clear();
      // A line with a key but no value also fails the read, and neither run leaves any xml in the
      // folder.
      generate(form, "r_bloom true", "r_flora");
      Assert.Equal("The file could not be read.", log(form)[log(form).Length - 2]);
      Assert.Empty(Directory.GetFiles(folder, "*.xml"));
    }
  }

  [Fact]
  public void a_cfg_line_that_fails_keeps_what_was_read_before_it()
  {
    // nedra_style has no value, so reading stops at this line.
    write("eq2ui_custompreset.cfg", "output_location /games/ui", "nedra_style", "file_location /games/eq2_recent.ini");
    using (preset_parser_form form = start())
    {
      Assert.Equal("/games/ui", find<TextBox>(form, "output_location").Text);
      // file_location comes after the failing line and keeps its built-in default.
      Assert.Equal("C:\\Program Files\\Sony\\EverQuest II\\eq2_recent.ini", find<TextBox>(form, "file_location").Text);
      // The failure logs the same message as a missing cfg.
      Assert.Contains("No configuration file exists. Using defaults.", log(form));
    }
  }
}
