/*
 * Converts a client settings ini file into an XML checkbox definition that stores those settings
 * as a custom preset, all from one Windows Forms window. The user picks the ini file, an output
 * folder, one of three preset slots and one of three layout styles. Pressing the parse button
 * reads the ini line by line and keeps the values of a fixed set of known keys in place of
 * built-in defaults. It then writes them into eq2ui_custompreset1.xml, 2 or 3 in the output folder
 * and logs each step to the list box at the bottom. The chosen paths and radio selections are read
 * from a small cfg file in the start-up directory when the window loads, and written back there
 * when it closes.
 */
namespace preset_parser
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.IO;

	/// <summary>
	/// The window started by Main. It owns every control, runs the whole ini-to-XML conversion
	/// inside the parse button handler, and keeps its own settings between runs through the Load
	/// and Closed handlers.
	/// </summary>
	public class preset_parser_form : System.Windows.Forms.Form
	{

    /// <summary>
    /// Remembers the last chosen ini path between browse clicks. Its FileName is also seeded from
    /// the cfg file on load, so the dialog opens on the stored path.
    /// </summary>
    private System.Windows.Forms.OpenFileDialog openFileDialog1;
    /// <summary>
    /// Read-only, so within this class its text changes only through the browse dialog or the cfg
    /// file read at load. The parse handler opens whatever path it holds.
    /// </summary>
    private System.Windows.Forms.TextBox file_location;
    /// <summary>
    /// Container for the three profile radio buttons, so checking one unchecks the others. The
    /// checked one decides the preset number 1, 2 or 3 used in the output file name, the Checkbox
    /// name, the OnSet commands and the tooltip.
    /// </summary>
    private System.Windows.Forms.GroupBox profile_select;
    private System.Windows.Forms.RadioButton profile_3;
    private System.Windows.Forms.RadioButton profile_2;
    private System.Windows.Forms.RadioButton profile_1;
    /// <summary>
    /// Holds the three style radio buttons plus their caption label. The checked style selects the
    /// Location, Size and ScrollExtent values written into the XML.
    /// </summary>
    private System.Windows.Forms.GroupBox output_style_select;
    private System.Windows.Forms.RadioButton kosmos_style;
    private System.Windows.Forms.Label output_style_label;
    private System.Windows.Forms.Button parse_button;
    private System.Windows.Forms.Button exit_button;
    /// <summary>
    /// Progress log. Each opened file, recognised or ignored ini key, written setting and caught
    /// error message is appended here in order.
    /// </summary>
    private System.Windows.Forms.ListBox output_box;
    private System.Windows.Forms.Button input_browse;
    /// <summary>
    /// Read-only output folder. The preset file is created directly inside it, so it must name an
    /// existing, writable directory, or the write catch in the parse handler reports the failure.
    /// </summary>
    private System.Windows.Forms.TextBox output_location;
    private System.Windows.Forms.Button output_browse;
    private System.Windows.Forms.Label output_label;
    private System.Windows.Forms.Label input_label;
    /// <summary>
    /// Seeded on load from the cfg file, so browsing starts at the stored output folder.
    /// </summary>
    private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
    /// <summary>
    /// Hidden text box used only to hold the start-up directory as a string. Both the load and
    /// close handlers build the cfg file path from it.
    /// </summary>
    private System.Windows.Forms.TextBox eq2ui_custompreset_path;
    private System.Windows.Forms.RadioButton steelbottom_style;
    private System.Windows.Forms.RadioButton nedra_style;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Only builds the controls with their designer defaults. The stored paths and choices are
		/// applied later, by the Load handler.
		/// </summary>
		public preset_parser_form()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
    {
      // True when reached through Dispose rather than a finalizer, the only case in which other
      // managed objects may still be released.
      if( disposing )
      {
        // Nothing in the designer code assigns components, so it can be null here, and the check
        // keeps Dispose from throwing.
        if (components != null) 
        {
          components.Dispose();
        }
      }
      // The base Form releases its child controls and window handle, so this call has to run
      // whether or not disposing is true.
      base.Dispose( disposing );
    }

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
    {
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(preset_parser_form));
      this.file_location = new System.Windows.Forms.TextBox();
      this.input_browse = new System.Windows.Forms.Button();
      this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
      this.profile_select = new System.Windows.Forms.GroupBox();
      this.profile_3 = new System.Windows.Forms.RadioButton();
      this.profile_2 = new System.Windows.Forms.RadioButton();
      this.profile_1 = new System.Windows.Forms.RadioButton();
      this.output_style_select = new System.Windows.Forms.GroupBox();
      this.steelbottom_style = new System.Windows.Forms.RadioButton();
      this.nedra_style = new System.Windows.Forms.RadioButton();
      this.kosmos_style = new System.Windows.Forms.RadioButton();
      this.output_style_label = new System.Windows.Forms.Label();
      this.parse_button = new System.Windows.Forms.Button();
      this.exit_button = new System.Windows.Forms.Button();
      this.output_box = new System.Windows.Forms.ListBox();
      this.output_location = new System.Windows.Forms.TextBox();
      this.output_browse = new System.Windows.Forms.Button();
      this.output_label = new System.Windows.Forms.Label();
      this.input_label = new System.Windows.Forms.Label();
      this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
      this.eq2ui_custompreset_path = new System.Windows.Forms.TextBox();
      this.profile_select.SuspendLayout();
      this.output_style_select.SuspendLayout();
      this.SuspendLayout();
      // 
      // file_location
      // 
      this.file_location.Location = new System.Drawing.Point(8, 16);
      this.file_location.Name = "file_location";
      this.file_location.ReadOnly = true;
      this.file_location.Size = new System.Drawing.Size(240, 20);
      this.file_location.TabIndex = 0;
      this.file_location.Text = "C:\\Program Files\\Sony\\EverQuest II\\eq2_recent.ini";
      // 
      // input_browse
      // 
      this.input_browse.Location = new System.Drawing.Point(256, 16);
      this.input_browse.Name = "input_browse";
      this.input_browse.Size = new System.Drawing.Size(24, 23);
      this.input_browse.TabIndex = 1;
      this.input_browse.Text = "...";
      this.input_browse.Click += new System.EventHandler(this.browse_button_Click);
      // 
      // openFileDialog1
      // 
      this.openFileDialog1.FileName = "C:\\Program Files\\Sony\\EverQuest II\\eq2_recent.ini";
      this.openFileDialog1.Filter = "EverQuest II Client Settings|eq2_recent.ini";
      // 
      // profile_select
      // 
      this.profile_select.Controls.Add(this.profile_3);
      this.profile_select.Controls.Add(this.profile_2);
      this.profile_select.Controls.Add(this.profile_1);
      this.profile_select.Location = new System.Drawing.Point(8, 80);
      this.profile_select.Name = "profile_select";
      this.profile_select.Size = new System.Drawing.Size(80, 96);
      this.profile_select.TabIndex = 4;
      this.profile_select.TabStop = false;
      // 
      // profile_3
      // 
      this.profile_3.Location = new System.Drawing.Point(8, 64);
      this.profile_3.Name = "profile_3";
      this.profile_3.Size = new System.Drawing.Size(64, 24);
      this.profile_3.TabIndex = 9;
      this.profile_3.Text = "Profile 3";
      // 
      // profile_2
      // 
      this.profile_2.Location = new System.Drawing.Point(8, 40);
      this.profile_2.Name = "profile_2";
      this.profile_2.Size = new System.Drawing.Size(64, 24);
      this.profile_2.TabIndex = 8;
      this.profile_2.Text = "Profile 2";
      // 
      // profile_1
      // 
      this.profile_1.Checked = true;
      this.profile_1.Location = new System.Drawing.Point(8, 16);
      this.profile_1.Name = "profile_1";
      this.profile_1.Size = new System.Drawing.Size(64, 24);
      this.profile_1.TabIndex = 7;
      this.profile_1.TabStop = true;
      this.profile_1.Text = "Profile 1";
      // 
      // output_style_select
      // 
      this.output_style_select.Controls.Add(this.steelbottom_style);
      this.output_style_select.Controls.Add(this.nedra_style);
      this.output_style_select.Controls.Add(this.kosmos_style);
      this.output_style_select.Controls.Add(this.output_style_label);
      this.output_style_select.Location = new System.Drawing.Point(96, 80);
      this.output_style_select.Name = "output_style_select";
      this.output_style_select.Size = new System.Drawing.Size(120, 96);
      this.output_style_select.TabIndex = 5;
      this.output_style_select.TabStop = false;
      // 
      // steelbottom_style
      // 
      this.steelbottom_style.Location = new System.Drawing.Point(4, 64);
      this.steelbottom_style.Name = "steelbottom_style";
      this.steelbottom_style.Size = new System.Drawing.Size(114, 30);
      this.steelbottom_style.TabIndex = 8;
      this.steelbottom_style.Text = "Steel Bottom Style";
      // 
      // nedra_style
      // 
      this.nedra_style.Location = new System.Drawing.Point(4, 48);
      this.nedra_style.Name = "nedra_style";
      this.nedra_style.Size = new System.Drawing.Size(114, 16);
      this.nedra_style.TabIndex = 5;
      this.nedra_style.Text = "Nedra Style";
      // 
      // kosmos_style
      // 
      this.kosmos_style.Checked = true;
      this.kosmos_style.Location = new System.Drawing.Point(4, 32);
      this.kosmos_style.Name = "kosmos_style";
      this.kosmos_style.Size = new System.Drawing.Size(114, 16);
      this.kosmos_style.TabIndex = 4;
      this.kosmos_style.TabStop = true;
      this.kosmos_style.Text = "Kosmos Style";
      // 
      // output_style_label
      // 
      this.output_style_label.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.output_style_label.Location = new System.Drawing.Point(4, 8);
      this.output_style_label.Name = "output_style_label";
      this.output_style_label.Size = new System.Drawing.Size(114, 23);
      this.output_style_label.TabIndex = 7;
      this.output_style_label.Text = "Output Style";
      this.output_style_label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // parse_button
      // 
      this.parse_button.Location = new System.Drawing.Point(224, 80);
      this.parse_button.Name = "parse_button";
      this.parse_button.Size = new System.Drawing.Size(56, 48);
      this.parse_button.TabIndex = 6;
      this.parse_button.Text = "Go!";
      this.parse_button.Click += new System.EventHandler(this.parse_button_Click);
      // 
      // exit_button
      // 
      this.exit_button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.exit_button.Location = new System.Drawing.Point(224, 144);
      this.exit_button.Name = "exit_button";
      this.exit_button.Size = new System.Drawing.Size(56, 23);
      this.exit_button.TabIndex = 7;
      this.exit_button.Text = "Exit";
      this.exit_button.Click += new System.EventHandler(this.exit_button_Click);
      // 
      // output_box
      // 
      this.output_box.HorizontalScrollbar = true;
      this.output_box.Location = new System.Drawing.Point(8, 176);
      this.output_box.Name = "output_box";
      this.output_box.Size = new System.Drawing.Size(280, 134);
      this.output_box.TabIndex = 8;
      // 
      // output_location
      // 
      this.output_location.Location = new System.Drawing.Point(8, 56);
      this.output_location.Name = "output_location";
      this.output_location.ReadOnly = true;
      this.output_location.Size = new System.Drawing.Size(240, 20);
      this.output_location.TabIndex = 9;
      this.output_location.Text = "C:\\Program Files\\Sony\\Everquest II\\UI";
      // 
      // output_browse
      // 
      this.output_browse.Location = new System.Drawing.Point(256, 56);
      this.output_browse.Name = "output_browse";
      this.output_browse.Size = new System.Drawing.Size(24, 23);
      this.output_browse.TabIndex = 10;
      this.output_browse.Text = "...";
      this.output_browse.Click += new System.EventHandler(this.output_browse_Click);
      // 
      // output_label
      // 
      this.output_label.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.output_label.Location = new System.Drawing.Point(8, 40);
      this.output_label.Name = "output_label";
      this.output_label.Size = new System.Drawing.Size(272, 16);
      this.output_label.TabIndex = 11;
      this.output_label.Text = "Output Location";
      this.output_label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // input_label
      // 
      this.input_label.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.input_label.Location = new System.Drawing.Point(8, 0);
      this.input_label.Name = "input_label";
      this.input_label.Size = new System.Drawing.Size(272, 16);
      this.input_label.TabIndex = 12;
      this.input_label.Text = "EQ2_Recent.INI Location";
      this.input_label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // folderBrowserDialog1
      // 
      this.folderBrowserDialog1.SelectedPath = "C:\\Program Files\\Sony\\EverQuest II\\UI";
      // 
      // eq2ui_custompreset_path
      // 
      this.eq2ui_custompreset_path.Location = new System.Drawing.Point(0, 296);
      this.eq2ui_custompreset_path.Name = "eq2ui_custompreset_path";
      this.eq2ui_custompreset_path.Size = new System.Drawing.Size(8, 20);
      this.eq2ui_custompreset_path.TabIndex = 13;
      this.eq2ui_custompreset_path.Text = "path";
      this.eq2ui_custompreset_path.Visible = false;
      // 
      // preset_parser_form
      // 
      this.AcceptButton = this.parse_button;
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.CancelButton = this.exit_button;
      this.ClientSize = new System.Drawing.Size(292, 316);
      this.Controls.Add(this.eq2ui_custompreset_path);
      this.Controls.Add(this.input_label);
      this.Controls.Add(this.output_label);
      this.Controls.Add(this.output_browse);
      this.Controls.Add(this.output_location);
      this.Controls.Add(this.output_box);
      this.Controls.Add(this.exit_button);
      this.Controls.Add(this.parse_button);
      this.Controls.Add(this.output_style_select);
      this.Controls.Add(this.profile_select);
      this.Controls.Add(this.input_browse);
      this.Controls.Add(this.file_location);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Name = "preset_parser_form";
      this.Text = "Performance Panel Parser";
      this.Load += new System.EventHandler(this.preset_parser_form_Load);
      this.Closed += new System.EventHandler(this.preset_parser_form_Closed);
      this.profile_select.ResumeLayout(false);
      this.output_style_select.ResumeLayout(false);
      this.ResumeLayout(false);

    }
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
    {
			// Runs the message loop until the window closes. The Closed handler, which saves the
			// cfg file, runs before Run returns.
			Application.Run(new preset_parser_form());
		}

    /// <summary>
    /// Handler for the '...' button beside the ini path.
    /// </summary>
    private void browse_button_Click(object sender, System.EventArgs e)
    {
      // Any result other than Cancel copies the chosen file name. Cancelling leaves both the text
      // box and the dialog's stored name unchanged.
      if (openFileDialog1.ShowDialog() != DialogResult.Cancel)
        file_location.Text = openFileDialog1.FileName;
    }

    /// <summary>
    /// Close raises the Closed event, so the cfg file is saved on this route too. The form also
    /// uses this button as its CancelButton, so Escape reaches here as well.
    /// </summary>
    private void exit_button_Click(object sender, System.EventArgs e)
    {
      Close();
    }

    /// <summary>
    /// Does the whole conversion in one pass on the UI thread: seed defaults, overwrite them from
    /// the ini, then stream the XML. The window cannot respond until it finishes. The form's
    /// AcceptButton is this button, so Enter starts it too.
    /// </summary>
    private void parse_button_Click(object sender, System.EventArgs e)
    {
      // Defaults for every key the XML carries, so a key missing from the ini is written with the
      // value set here. Values stay strings because they are copied into the output text, changed
      // only by the normalisation in the parse loop.
      string r_bloom_atmospheric = "false";
      string r_bloom = "true";
      // This default is written as is. The parse loop's remapping of 1 to 3.0 applies only to a
      // value read from the ini.
      string r_splashes = "0.0";
      string r_heatshimmer = "false";
      string r_underwaterdistortion = "false";
      string r_light_bump_max_distance = "5.0";
      string r_reflections = "1.0";
      string r_reflectionsinhouse = "1.0";
      string r_particlesinrelfections = "true";
      string r_particlesinrelfectionsinhouse = "false";
      string r_flora = "false";
      string r_shadows = "false";
      string r_shadows_torch = "true";
      string r_shadows_other = "false";
      string r_shadows_on_flora = "true";
      string r_shadows_spec = "false";
      string r_shadows_characters = "true";
      string splash_particles_enabled = "false";
      string r_update_procedural_textures = "true";
      string r_drawocean_quality = "0.0";
      string cl_textureshrink = "0.0";
      string cl_charactertextureshrink = "0.0";
      string cl_lod_scale = "1.0";
      // The default of 1000.0 never passes through the lower bound check, which only runs inside
      // the o_max_farplane branch of the parse loop.
      string o_max_farplane = "1000.0";
      string cl_lod_tridensity = "80000.0";
      string num_active_spell_results = "3.0";
      string r_anim_update_start = "0.050";
      string r_min_anim_update_rate = "0.100";
      string r_point_particle_max_size = "0.300000";
      string r_point_particle_near_plane = "0.0";
      string r_ec_max_lod0 = "5.0";
      string r_ec_max_lod1 = "100.0";
      string r_flora_displacement = "false";
      string r_flora_radius_scale = "1.0";
      string r_flora_density_scale = "1.0";
      string r_particle_cloth = "true";
      string r_initial_point_weight = "0.900";
      string r_rain_spec = "false";
      string r_frame_buffer_scale = "1.000";
      string r_light_buffer_scale = "1.000";
      string r_max_spec_lights = "1.0";
      string r_light_priority = "2.0";
      string r_max_lights = "4.0";
      string r_max_torches = "1.0";
      string r_light_spec = "true";
      string r_min_dir_ambient_intensity = "0.300";
      string r_torch_intensity = "1.0";
      string r_shadow_priority = "1.0";
      string r_particle_priority = "1.0";
      string r_particle_lod_scale = "1.0";
      string r_envcube_updates = "1.0";
      string r_texture_lodding_shrink = "1.0";
      string r_fast_layer_min_distance = "25.0";

      // Key and value of the current ini line, overwritten on every iteration.
      string[] strings_in;

      // Outer try. An exception from opening or reading the ini, or from a recognised key that has
      // no value, ends up in the catch at the bottom and stops the run before the output file is
      // opened.
      try
      {
        // Uses the path exactly as shown in the read-only box. A missing or locked file throws
        // here, and no output file is created.
        using (StreamReader sr = new StreamReader(file_location.Text))
        {
          string stringin_ini;
          // The log names the exact path, so a wrong default location is visible at once.
          output_box.Items.Add("Opening \"" + file_location.Text + "\"...");

          // ReadLine returns null only at end of file. An empty line comes back as an empty
          // string, splits to one empty key and is logged as unrecognised.
          while ((stringin_ini = sr.ReadLine()) != null)
          {
            // Only a single space separates key from value. A line using tabs or '=' stays whole
            // in element 0 and so never matches a known key.
            char[] array_delimitor = " ".ToCharArray();
            // The count of 2 splits on the first space only, so 'cl_lod_scale 1.5 x' gives key
            // 'cl_lod_scale' and value '1.5 x'. A line with no space yields one element, and a
            // recognised key then throws when reading strings_in[1].
            strings_in = stringin_ini.Split(array_delimitor, 2);

            // Keys are matched by exact, case-sensitive equality, one branch per known key. If a
            // key appears twice, the later line overwrites the earlier value, and both occurrences
            // are logged.
            if (strings_in[0] == "r_frame_buffer_scale")
              {
                // Normalisation shared by every branch. A value is kept if it contains a dot that
                // is not its first character, or if it is exactly 'true' or 'false'. Anything else
                // gets '.0' appended. So '2' becomes '2.0', while '0.75' and 'false' stay as they
                // are.
                r_frame_buffer_scale = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                // The log shows the value after normalisation, which is the text later written to
                // the XML.
                output_box.Items.Add("Value \"r_frame_buffer_scale\" set to \"" + r_frame_buffer_scale + "\".");
                // Clearing the selection and then selecting the newest entry keeps the list
                // scrolled to the bottom, so the latest message stays visible. The same pattern
                // follows every log entry in this handler.
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "r_light_buffer_scale")
              {
                r_light_buffer_scale = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"r_light_buffer_scale\" set to \"" + r_light_buffer_scale + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "o_max_farplane")
              {
                // Normalised first, so a plain number such as '90' reaches the digit loop as
                // '90.0'.
                o_max_farplane = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                // decimal_position stays -1 until a dot is met. Digits before it build the integer
                // part, and digits after it add tenths, hundredths and so on.
                int i = 0, decimal_position = -1;
                Double farplane_float = 0;
                char[] farplane_char = o_max_farplane.ToCharArray();
                // Trace for '85.5': 8, then 85, then the dot sets decimal_position to 2, then 5 /
                // 10^(3-2) adds 0.5, giving 85.5.
                for(i = 0; i < farplane_char.Length; i++)
                {
                  // No character other than the dot is checked. Every other character is turned
                  // into a number by subtracting '0'.
                  if (farplane_char[i] == '.')
                    decimal_position = i;
                  else if (decimal_position <= 0)
                    farplane_float = (farplane_float * 10) + (farplane_char[i] - '0');
                  else
                    farplane_float = farplane_float + ((farplane_char[i] - '0') / Math.Pow(10, i - decimal_position));
                }
                // A value under 120 is replaced by the fixed text '120.000000', and 120 or more
                // keeps the ini text. '85.5' is raised; '120', normalised to '120.0', is kept.
                if (farplane_float < 120)
                  o_max_farplane = "120.000000";
                // Logged after the bound check, so the log matches what will be written.
                output_box.Items.Add("Value \"o_max_farplane\" set to \"" + o_max_farplane + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "r_fast_layer_min_distance")
              {
                r_fast_layer_min_distance = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"r_fast_layer_min_distance\" set to \"" + r_fast_layer_min_distance + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "cl_textureshrink")
              {
                cl_textureshrink = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"cl_textureshrink\" set to \"" + cl_textureshrink + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "cl_charactertextureshrink")
              {
                cl_charactertextureshrink = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"cl_charactertextureshrink\" set to \"" + cl_charactertextureshrink + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "r_texture_lodding_shrink")
              {
                r_texture_lodding_shrink = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"r_texture_lodding_shrink\" set to \"" + r_texture_lodding_shrink + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "r_bloom")
              {
                // A 'true' or 'false' value passes the normalisation unchanged, so this key keeps
                // a boolean text; a bare '1' would become '1.0'.
                r_bloom = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"r_bloom\" set to \"" + r_bloom + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "r_bloom_atmospheric")
              {
                r_bloom_atmospheric = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"r_bloom_atmospheric\" set to \"" + r_bloom_atmospheric + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "r_heatshimmer")
              {
                r_heatshimmer = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"r_heatshimmer\" set to \"" + r_heatshimmer + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "r_underwaterdistortion")
              {
                r_underwaterdistortion = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"r_underwaterdistortion\" set to \"" + r_underwaterdistortion + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "r_splashes")
              {
                r_splashes = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                // After normalisation an ini value of 1 reads '1.0' and is replaced by '3.0'.
                // Other values, including '1.00' and '2.0', pass through.
                if (r_splashes == "1.0")
                  r_splashes = "3.0";
                // Logs the remapped value, not the raw ini text.
                output_box.Items.Add("Value \"r_splashes\" set to \"" + r_splashes + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "splash_particles_enabled")
              {
                splash_particles_enabled = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"splash_particles_enabled\" set to \"" + splash_particles_enabled + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "r_update_procedural_textures")
              {
                r_update_procedural_textures = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"r_update_procedural_textures\" set to \"" + r_update_procedural_textures + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "r_drawocean_quality")
              {
                r_drawocean_quality = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"r_drawocean_quality\" set to \"" + r_drawocean_quality + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "r_envcube_updates")
              {
                r_envcube_updates = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"r_envcube_updates\" set to \"" + r_envcube_updates + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "r_reflections")
              {
                r_reflections = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"r_reflections\" set to \"" + r_reflections + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "r_reflectionsinhouse")
              {
                r_reflectionsinhouse = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"r_reflectionsinhouse\" set to \"" + r_reflectionsinhouse + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "r_particle_priority")
              {
                r_particle_priority = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"r_particle_priority\" set to \"" + r_particle_priority + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "num_active_spell_results")
              {
                num_active_spell_results = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"num_active_spell_results\" set to \"" + num_active_spell_results + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "r_particlesinrelfections")
              {
                r_particlesinrelfections = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"r_particlesinrelfections\" set to \"" + r_particlesinrelfections + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "r_particlesinrelfectionsinhouse")
              {
                r_particlesinrelfectionsinhouse = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"r_particlesinrelfectionsinhouse\" set to \"" + r_particlesinrelfectionsinhouse + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "r_particle_lod_scale")
              {
                r_particle_lod_scale = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"r_particle_lod_scale\" set to \"" + r_particle_lod_scale + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "r_point_particle_max_size")
              {
                r_point_particle_max_size = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"r_point_particle_max_size\" set to \"" + r_point_particle_max_size + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "r_point_particle_near_plane")
              {
                r_point_particle_near_plane = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"r_point_particle_near_plane\" set to \"" + r_point_particle_near_plane + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "r_light_priority")
              {
                r_light_priority = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"r_light_priority\" set to \"" + r_light_priority + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "r_max_torches")
              {
                r_max_torches = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"r_max_torches\" set to \"" + r_max_torches + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "r_torch_intensity")
              {
                r_torch_intensity = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"r_torch_intensity\" set to \"" + r_torch_intensity + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "r_max_lights")
              {
                r_max_lights = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"r_max_lights\" set to \"" + r_max_lights + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "r_light_spec")
              {
                r_light_spec = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"r_light_spec\" set to \"" + r_light_spec + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "r_rain_spec")
              {
                r_rain_spec = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"r_rain_spec\" set to \"" + r_rain_spec + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "r_max_spec_lights")
              {
                r_max_spec_lights = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"r_max_spec_lights\" set to \"" + r_max_spec_lights + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "r_light_bump_max_distance")
              {
                r_light_bump_max_distance = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"r_light_bump_max_distance\" set to \"" + r_light_bump_max_distance + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "r_min_dir_ambient_intensity")
              {
                r_min_dir_ambient_intensity = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"r_min_dir_ambient_intensity\" set to \"" + r_min_dir_ambient_intensity + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "r_shadow_priority")
              {
                r_shadow_priority = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"r_shadow_priority\" set to \"" + r_shadow_priority + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "r_shadows")
              {
                r_shadows = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"r_shadows\" set to \"" + r_shadows + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "r_shadows_torch")
              {
                r_shadows_torch = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"r_shadows_torch\" set to \"" + r_shadows_torch + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "r_shadows_characters")
              {
                r_shadows_characters = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"r_shadows_characters\" set to \"" + r_shadows_characters + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "r_shadows_on_flora")
              {
                r_shadows_on_flora = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"r_shadows_on_flora\" set to \"" + r_shadows_on_flora + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "r_shadows_other")
              {
                r_shadows_other = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"r_shadows_other\" set to \"" + r_shadows_other + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "r_shadows_spec")
              {
                r_shadows_spec = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"r_shadows_spec\" set to \"" + r_shadows_spec + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "cl_lod_scale")
              {
                cl_lod_scale = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"cl_lod_scale\" set to \"" + cl_lod_scale + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "cl_lod_tridensity")
              {
                cl_lod_tridensity = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"cl_lod_tridensity\" set to \"" + cl_lod_tridensity + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "r_ec_max_lod0")
              {
                r_ec_max_lod0 = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"r_ec_max_lod0\" set to \"" + r_ec_max_lod0 + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "r_ec_max_lod1")
              {
                r_ec_max_lod1 = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"r_ec_max_lod1\" set to \"" + r_ec_max_lod1 + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "r_min_anim_update_rate")
              {
                r_min_anim_update_rate = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"r_min_anim_update_rate\" set to \"" + r_min_anim_update_rate + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "r_anim_update_start")
              {
                r_anim_update_start = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"r_anim_update_start\" set to \"" + r_anim_update_start + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "r_initial_point_weight")
              {
                r_initial_point_weight = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"r_initial_point_weight\" set to \"" + r_initial_point_weight + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "r_particle_cloth")
              {
                r_particle_cloth = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"r_particle_cloth\" set to \"" + r_particle_cloth + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "r_flora")
              {
                r_flora = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"r_flora\" set to \"" + r_flora + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "r_flora_displacement")
              {
                r_flora_displacement = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"r_flora_displacement\" set to \"" + r_flora_displacement + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "r_flora_radius_scale")
              {
                r_flora_radius_scale = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"r_flora_radius_scale\" set to \"" + r_flora_radius_scale + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else if (strings_in[0] == "r_flora_density_scale")
              {
                r_flora_density_scale = strings_in[1].IndexOf(".") > 0 || strings_in[1] == "true" || strings_in[1] == "false" ? strings_in[1] : strings_in[1] + ".0";
                output_box.Items.Add("Value \"r_flora_density_scale\" set to \"" + r_flora_density_scale + "\".");
                output_box.ClearSelected();
                output_box.SetSelected(output_box.Items.Count-1, true);
              }
            else
            {
              // Unknown keys, blank lines and any comment or section lines all end up here. They
              // are logged and have no effect on the output.
              output_box.Items.Add("Value \"" + strings_in[0] + "\" unrecognized. Ignoring.");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count - 1, true);
            }
          }

          // The ini is closed here, before the output file is opened.
          sr.Close();
          // Marks the end of the read phase in the log; a run that stops before this line failed
          // while reading.
          output_box.Items.Add("Closing \"" + file_location.Text + "\".");
          output_box.ClearSelected();
          output_box.SetSelected(output_box.Items.Count-1, true);
          // Same nested test as the file name: profile_1 gives 1, profile_2 gives 2, and anything
          // else, including no profile checked, gives 3.
          output_box.Items.Add("Beginning output to \"eq2ui_custompreset" + (profile_1.Checked ? "1" : (profile_2.Checked ? "2" : "3")) + ".xml\"...");
          output_box.ClearSelected();
          output_box.SetSelected(output_box.Items.Count-1, true);

          // Inner try covering only the writing. A failure here is reported by its own catch, and
          // the outer catch is not reached.
          try
          {
            // With output folder D:\UI and profile 2 this opens D:\UI\eq2ui_custompreset2.xml. A
            // backslash is always inserted between folder and name. The writer replaces an
            // existing file of that name.
            using(StreamWriter sw = new StreamWriter(output_location.Text + "\\eq2ui_custompreset" + (profile_1.Checked ? "1" : (profile_2.Checked ? "2" : "3")) + ".xml"))
            {
              // Header
              output_box.Items.Add("Writing header information...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              // XML declaration, always the first line of the file.
              sw.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
              // Opens the Checkbox element and starts its OnSet attribute with commands that
              // uncheck the other two presets. The quote after OnSet= stays open, because every
              // setting line written below belongs to that attribute's value. Location depends on
              // style: kosmos_style stacks the presets at x 4 and y 7, 21, 35; nedra_style places
              // them at x 1, 12, 23 and steelbottom_style at x 3, 21, 39, both at y 2. If no
              // profile is checked, none of the three branches runs and no opening tag is written.
              if (profile_1.Checked)
                sw.WriteLine("<Checkbox BackgroundColor=\"#FFFFFF\" " +
                  "BackgroundOpacity=\"1.000\" " +
                  "LocalTooltip=\"Custom Preset 1\" " +
                  "Location=\"" + (kosmos_style.Checked ? "4,7" : (nedra_style.Checked ? "1,2" : "3,2")) + "\" " +
                  "Name=\"Custom1\" " +
                  "OnSet=\"Parent.Custom2.checked=false Parent.Custom2.checked=false Parent.Custom3.checked=false Parent.Custom3.checked=false");
              else if (profile_2.Checked)
                sw.WriteLine("<Checkbox BackgroundColor=\"#FFFFFF\" " +
                  "BackgroundOpacity=\"1.000\" " +
                  "LocalTooltip=\"Custom Preset 2\" " +
                  "Location=\"" + (kosmos_style.Checked ? "4,21" : (nedra_style.Checked ? "12,2" : "21,2")) + "\" " +
                  "Name=\"Custom2\" " +
                  "OnSet=\"Parent.Custom1.checked=false Parent.Custom1.checked=false Parent.Custom3.checked=false Parent.Custom3.checked=false");
              else if (profile_3.Checked)
                sw.WriteLine("<Checkbox BackgroundColor=\"#FFFFFF\" " +
                  "BackgroundOpacity=\"1.000\" " +
                  "LocalTooltip=\"Custom Preset 3\" " +
                  "Location=\"" + (kosmos_style.Checked ? "4,35" : (nedra_style.Checked ? "23,2" : "39,2")) + "\" " +
                  "Name=\"Custom3\" " +
                  "OnSet=\"Parent.Custom1.checked=false Parent.Custom1.checked=false Parent.Custom2.checked=false Parent.Custom2.checked=false");

              // Values
              sw.WriteLine("r_frame_buffer_scale=" + r_frame_buffer_scale);
              // Each setting is emitted as two identical name=value lines, the same doubling the
              // header uses for its uncheck commands. The order of this section sets the order in
              // the file, whatever the order in the ini.
              sw.WriteLine("r_frame_buffer_scale=" + r_frame_buffer_scale);
              // Each setting is logged after both of its lines are written, so if writing fails
              // the last logged setting is the one before the failure.
              output_box.Items.Add("Writing \"r_frame_buffer_scale\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("r_light_buffer_scale=" + r_light_buffer_scale);
              sw.WriteLine("r_light_buffer_scale=" + r_light_buffer_scale);
              output_box.Items.Add("Writing \"r_light_buffer_scale\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              // This writes the far plane text after the lower bound in the parse loop has been
              // applied, so it is never below 120 when it came from the ini.
              sw.WriteLine("o_max_farplane=" + o_max_farplane);
              // Writes the second copy of the bounded far-plane line, or the 1000.0 default when
              // the ini had no such key.
              sw.WriteLine("o_max_farplane=" + o_max_farplane);
              output_box.Items.Add("Writing \"o_max_farplane\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("r_fast_layer_min_distance=" + r_fast_layer_min_distance);
              sw.WriteLine("r_fast_layer_min_distance=" + r_fast_layer_min_distance);
              output_box.Items.Add("Writing \"r_fast_layer_min_distance\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("cl_textureshrink=" + cl_textureshrink);
              sw.WriteLine("cl_textureshrink=" + cl_textureshrink);
              output_box.Items.Add("Writing \"cl_textureshrink\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("cl_charactertextureshrink=" + cl_charactertextureshrink);
              sw.WriteLine("cl_charactertextureshrink=" + cl_charactertextureshrink);
              output_box.Items.Add("Writing \"cl_charactertextureshrink\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("r_texture_lodding_shrink=" + r_texture_lodding_shrink);
              sw.WriteLine("r_texture_lodding_shrink=" + r_texture_lodding_shrink);
              output_box.Items.Add("Writing \"r_texture_lodding_shrink\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("r_bloom=" + r_bloom);
              sw.WriteLine("r_bloom=" + r_bloom);
              output_box.Items.Add("Writing \"r_bloom\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("r_bloom_atmospheric=" + r_bloom_atmospheric);
              sw.WriteLine("r_bloom_atmospheric=" + r_bloom_atmospheric);
              output_box.Items.Add("Writing \"r_bloom_atmospheric\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("r_heatshimmer=" + r_heatshimmer);
              sw.WriteLine("r_heatshimmer=" + r_heatshimmer);
              output_box.Items.Add("Writing \"r_heatshimmer\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("r_underwaterdistortion=" + r_underwaterdistortion);
              sw.WriteLine("r_underwaterdistortion=" + r_underwaterdistortion);
              output_box.Items.Add("Writing \"r_underwaterdistortion\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              // Carries the value after the parse loop's remapping of 1 to 3.0.
              sw.WriteLine("r_splashes=" + r_splashes);
              sw.WriteLine("r_splashes=" + r_splashes);
              output_box.Items.Add("Writing \"r_splashes\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("splash_particles_enabled=" + splash_particles_enabled);
              sw.WriteLine("splash_particles_enabled=" + splash_particles_enabled);
              output_box.Items.Add("Writing \"splash_particles_enabled\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("r_update_procedural_textures=" + r_update_procedural_textures);
              sw.WriteLine("r_update_procedural_textures=" + r_update_procedural_textures);
              output_box.Items.Add("Writing \"r_update_procedural_textures\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("r_drawocean_quality=" + r_drawocean_quality);
              sw.WriteLine("r_drawocean_quality=" + r_drawocean_quality);
              output_box.Items.Add("Writing \"r_drawocean_quality\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("r_envcube_updates=" + r_envcube_updates);
              sw.WriteLine("r_envcube_updates=" + r_envcube_updates);
              output_box.Items.Add("Writing \"r_envcube_updates\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("r_reflections=" + r_reflections);
              sw.WriteLine("r_reflections=" + r_reflections);
              output_box.Items.Add("Writing \"r_reflections\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("r_reflectionsinhouse=" + r_reflectionsinhouse);
              sw.WriteLine("r_reflectionsinhouse=" + r_reflectionsinhouse);
              output_box.Items.Add("Writing \"r_reflectionsinhouse\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("r_particle_priority=" + r_particle_priority);
              sw.WriteLine("r_particle_priority=" + r_particle_priority);
              output_box.Items.Add("Writing \"r_particle_priority\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("num_active_spell_results=" + num_active_spell_results);
              sw.WriteLine("num_active_spell_results=" + num_active_spell_results);
              output_box.Items.Add("Writing \"num_active_spell_results\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              // Writes the key under the same name the parse loop matched, so the ini and XML keys
              // agree.
              sw.WriteLine("r_particlesinrelfections=" + r_particlesinrelfections);
              sw.WriteLine("r_particlesinrelfections=" + r_particlesinrelfections);
              output_box.Items.Add("Writing \"r_particlesinreflections\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("r_particlesinrelfectionsinhouse=" + r_particlesinrelfectionsinhouse);
              sw.WriteLine("r_particlesinrelfectionsinhouse=" + r_particlesinrelfectionsinhouse);
              output_box.Items.Add("Writing \"r_particlesinreflectionsinhouse\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("r_particle_lod_scale=" + r_particle_lod_scale);
              sw.WriteLine("r_particle_lod_scale=" + r_particle_lod_scale);
              output_box.Items.Add("Writing \"r_particle_lod_scale\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("r_point_particle_max_size=" + r_point_particle_max_size);
              sw.WriteLine("r_point_particle_max_size=" + r_point_particle_max_size);
              output_box.Items.Add("Writing \"r_point_particle_max_size\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("r_point_particle_near_plane=" + r_point_particle_near_plane);
              sw.WriteLine("r_point_particle_near_plane=" + r_point_particle_near_plane);
              output_box.Items.Add("Writing \"r_point_particle_near_plane\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("r_light_priority=" + r_light_priority);
              sw.WriteLine("r_light_priority=" + r_light_priority);
              output_box.Items.Add("Writing \"r_light_priority\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("r_max_torches=" + r_max_torches);
              sw.WriteLine("r_max_torches=" + r_max_torches);
              output_box.Items.Add("Writing \"r_max_torches\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("r_torch_intensity=" + r_torch_intensity);
              sw.WriteLine("r_torch_intensity=" + r_torch_intensity);
              output_box.Items.Add("Writing \"r_torch_intensity\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("r_max_lights=" + r_max_lights);
              sw.WriteLine("r_max_lights=" + r_max_lights);
              output_box.Items.Add("Writing \"r_max_lights\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("r_light_spec=" + r_light_spec);
              sw.WriteLine("r_light_spec=" + r_light_spec);
              output_box.Items.Add("Writing \"r_light_spec\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("r_rain_spec=" + r_rain_spec);
              sw.WriteLine("r_rain_spec=" + r_rain_spec);
              output_box.Items.Add("Writing \"r_rain_spec\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("r_max_spec_lights=" + r_max_spec_lights);
              sw.WriteLine("r_max_spec_lights=" + r_max_spec_lights);
              output_box.Items.Add("Writing \"r_max_spec_lights\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("r_light_bump_max_distance=" + r_light_bump_max_distance);
              sw.WriteLine("r_light_bump_max_distance=" + r_light_bump_max_distance);
              output_box.Items.Add("Writing \"r_light_bump_max_distance\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("r_min_dir_ambient_intensity=" + r_min_dir_ambient_intensity);
              sw.WriteLine("r_min_dir_ambient_intensity=" + r_min_dir_ambient_intensity);
              output_box.Items.Add("Writing \"r_min_dir_ambient_intensity\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("r_shadow_priority=" + r_shadow_priority);
              sw.WriteLine("r_shadow_priority=" + r_shadow_priority);
              output_box.Items.Add("Writing \"r_shadow_priority\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("r_shadows=" + r_shadows);
              sw.WriteLine("r_shadows=" + r_shadows);
              output_box.Items.Add("Writing \"r_shadows\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("r_shadows_torch=" + r_shadows_torch);
              sw.WriteLine("r_shadows_torch=" + r_shadows_torch);
              output_box.Items.Add("Writing \"r_shadows_torch\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("r_shadows_characters=" + r_shadows_characters);
              sw.WriteLine("r_shadows_characters=" + r_shadows_characters);
              output_box.Items.Add("Writing \"r_shadows_characters\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("r_shadows_on_flora=" + r_shadows_on_flora);
              sw.WriteLine("r_shadows_on_flora=" + r_shadows_on_flora);
              output_box.Items.Add("Writing \"r_shadows_on_flora\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("r_shadows_other=" + r_shadows_other);
              sw.WriteLine("r_shadows_other=" + r_shadows_other);
              output_box.Items.Add("Writing \"r_shadows_other\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("r_shadows_spec=" + r_shadows_spec);
              sw.WriteLine("r_shadows_spec=" + r_shadows_spec);
              output_box.Items.Add("Writing \"r_shadows_spec\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("cl_lod_scale=" + cl_lod_scale);
              sw.WriteLine("cl_lod_scale=" + cl_lod_scale);
              output_box.Items.Add("Writing \"cl_lod_scale\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("cl_lod_tridensity=" + cl_lod_tridensity);
              sw.WriteLine("cl_lod_tridensity=" + cl_lod_tridensity);
              output_box.Items.Add("Writing \"cl_lod_tridensity\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("r_ec_max_lod0=" + r_ec_max_lod0);
              sw.WriteLine("r_ec_max_lod0=" + r_ec_max_lod0);
              output_box.Items.Add("Writing \"r_ec_max_lod0\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("r_ec_max_lod1=" + r_ec_max_lod1);
              sw.WriteLine("r_ec_max_lod1=" + r_ec_max_lod1);
              output_box.Items.Add("Writing \"r_ec_max_lod1\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("r_min_anim_update_rate=" + r_min_anim_update_rate);
              sw.WriteLine("r_min_anim_update_rate=" + r_min_anim_update_rate);
              output_box.Items.Add("Writing \"r_min_anim_update_rate\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("r_anim_update_start=" + r_anim_update_start);
              sw.WriteLine("r_anim_update_start=" + r_anim_update_start);
              output_box.Items.Add("Writing \"r_anim_update_start\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("r_initial_point_weight=" + r_initial_point_weight);
              sw.WriteLine("r_initial_point_weight=" + r_initial_point_weight);
              output_box.Items.Add("Writing \"r_initial_point_weight\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("r_particle_cloth=" + r_particle_cloth);
              sw.WriteLine("r_particle_cloth=" + r_particle_cloth);
              output_box.Items.Add("Writing \"r_particle_cloth\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("r_flora=" + r_flora);
              sw.WriteLine("r_flora=" + r_flora);
              output_box.Items.Add("Writing \"r_flora\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("r_flora_displacement=" + r_flora_displacement);
              sw.WriteLine("r_flora_displacement=" + r_flora_displacement);
              output_box.Items.Add("Writing \"r_flora_displacement\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("r_flora_radius_scale=" + r_flora_radius_scale);
              sw.WriteLine("r_flora_radius_scale=" + r_flora_radius_scale);
              output_box.Items.Add("Writing \"r_flora_radius_scale\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              sw.WriteLine("r_flora_density_scale=" + r_flora_density_scale);
              // Write, not WriteLine, plus a closing quote. This ends the OnSet value and leaves
              // the line open, so the footer's leading space continues the same Checkbox start
              // tag.
              sw.Write("r_flora_density_scale=" + r_flora_density_scale + "\"");
              output_box.Items.Add("Writing \"r_flora_density_scale\" value...");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              // Footer
              output_box.Items.Add("Writing footer information...");
              // The footer starts on the same output line as the last setting, because the Write
              // above added no line break.
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              // Finishes the Checkbox start tag and closes the element. Size and ScrollExtent
              // share one value per style: 14,15 for kosmos_style, 10,15 for nedra_style,
              // otherwise 17,18. The tooltip number uses the same profile test as the file name.
              sw.WriteLine(" ScrollExtent=\"" + (kosmos_style.Checked ? "14,15" : (nedra_style.Checked ? "10,15" : "17,18")) + "\" " +
                "Size=\"" + (kosmos_style.Checked ? "14,15" : (nedra_style.Checked ? "10,15" : "17,18")) + "\" " +
                "Style=\"CustomStyle\" " +
                "TextColor=\"#EBDEAA\" " +
                "Tooltip=\"Custom Preset " + (profile_1.Checked ? "1" : (profile_2.Checked ? "2" : "3")) + "\">" +
                "</Checkbox>");
              // Writes the CheckboxStyle element named CustomStyle, which the Style attribute
              // above refers to. It is the same for every style and profile.
              sw.WriteLine("<CheckboxStyle DisabledTextStyle=\"/Fonts.FontZapf15\" " +
                "Name=\"CustomStyle\" " +
                "NormalTextStyle=\"/Fonts.FontZapf15\" " +
                "RStyleActivated=\"CustomStyle.activated_rect\" " +
                "RStyleDefault=\"CustomStyle.default_rect\" " +
                "RStyleMouseOver=\"CustomStyle.default_mouseover_rect\" " +
                "RStyleMouseOverActivated=\"CustomStyle.activated_mouseover_rect\"/>");
              // Logged before the writer is closed, so it appears even if the final flush then
              // fails and the catch reports an error.
              output_box.Items.Add("XML output complete.");
              output_box.ClearSelected();
              output_box.SetSelected(output_box.Items.Count-1, true);

              // Flushes buffered text to disk; the using block then disposes the writer.
              sw.Close();
            }
          }
          catch (Exception ouch)
          {
            // Reports a write failure, such as a missing folder or a denied path, followed by the
            // exception's own message.
            output_box.Items.Add("The file could not be read.");
            output_box.Items.Add(ouch.Message);
          }
        }
      }
      catch (Exception ouch)
      {
        // Reports failures from the read phase. Because each earlier step was logged, the entries
        // just above show how far the run got.
        output_box.Items.Add("The file could not be read.");
        output_box.Items.Add(ouch.Message);
      }
    }

    /// <summary>
    /// Handler for the '...' button beside the output folder.
    /// </summary>
    private void output_browse_Click(object sender, System.EventArgs e)
    {
      // Any result other than Cancel copies the chosen folder. Cancelling keeps the previous
      // folder.
      if (folderBrowserDialog1.ShowDialog() != DialogResult.Cancel)
        output_location.Text = folderBrowserDialog1.SelectedPath;
    }

    /// <summary>
    /// Restores the last session's paths and radio choices. It runs when the window first loads,
    /// before the user can press the parse button.
    /// </summary>
    private void preset_parser_form_Load(object sender, System.EventArgs e)
    {
      // Captured once, so the close handler writes the cfg file to the directory it was read from
      // even if the process's current directory changes while the window is open.
      eq2ui_custompreset_path.Text = System.Environment.CurrentDirectory;

      try
      {
        // The cfg file is a plain list of 'key value' lines in the start-up directory. If it is
        // absent, the constructor throws and the catch reports it.
        using (StreamReader sr = new StreamReader(eq2ui_custompreset_path.Text + "\\" + "eq2ui_custompreset.cfg"))
        {
          string stringin_ini;
          string[] strings_in;

          // Lines are applied in file order. Radio values are compared with the exact text 'True'
          // that the close handler writes. Checking one radio button unchecks the others in its
          // group, while a 'False' line only clears its own button, so a file with every value
          // False leaves that group with nothing checked.
          while ((stringin_ini = sr.ReadLine()) != null)
          {
            char[] array_delimitor = " ".ToCharArray();
            // Same first-space split as the ini parser, so a folder path that contains spaces
            // stays whole in element 1.
            strings_in = stringin_ini.Split(array_delimitor, 2);
            // Each stored path is applied to both its text box and its dialog, so the next browse
            // opens at the stored location.
            if (strings_in[0] == "output_location")
              {
                output_location.Text = strings_in[1];
                folderBrowserDialog1.SelectedPath = strings_in[1];
              }
            else if (strings_in[0] == "file_location")
              {
                file_location.Text = strings_in[1];
                openFileDialog1.FileName = strings_in[1];
              }
            else if (strings_in[0] == "kosmos_style")
              kosmos_style.Checked = strings_in[1] == "True";
            else if (strings_in[0] == "nedra_style")
              nedra_style.Checked = strings_in[1] == "True";
            else if (strings_in[0] == "steelbottom_style")
              steelbottom_style.Checked = strings_in[1] == "True";
            else if (strings_in[0] == "profile_1")
              profile_1.Checked = strings_in[1] == "True";
            else if (strings_in[0] == "profile_2")
              profile_2.Checked = strings_in[1] == "True";
            else if (strings_in[0] == "profile_3")
              profile_3.Checked = strings_in[1] == "True";
          }
            // Closes the reader; the using block then disposes it.
            sr.Close();
        }
      }
      catch (Exception)
      {
        // Any exception, not only a missing file, produces this message. Values applied before the
        // failing line keep their new settings, and the designer defaults remain for the rest.
        output_box.Items.Add("No configuration file exists. Using defaults.");
      }
    }

    /// <summary>
    /// Saves the current paths and radio states when the window closes by any route, so the next
    /// start restores them.
    /// </summary>
    private void preset_parser_form_Closed(object sender, System.EventArgs e)
    {
      try
      {
        // Overwrites the cfg file in the directory captured at load, using the same format the
        // load handler parses.
        using (StreamWriter sw = new StreamWriter(eq2ui_custompreset_path.Text + "\\" + "eq2ui_custompreset.cfg"))
        {
        // Key and value are joined by one space, which the load handler's first-space split takes
        // apart again.
        sw.WriteLine("output_location " + output_location.Text);
        sw.WriteLine("file_location " + file_location.Text);
        // Concatenating a bool produces 'True' or 'False', the exact text the load handler
        // compares against.
        sw.WriteLine("kosmos_style " + kosmos_style.Checked);
        sw.WriteLine("nedra_style " + nedra_style.Checked);
        sw.WriteLine("steelbottom_style " + steelbottom_style.Checked);
        sw.WriteLine("profile_1 " + profile_1.Checked);
        sw.WriteLine("profile_2 " + profile_2.Checked);
        sw.WriteLine("profile_3 " + profile_3.Checked);
        // Flushes the eight lines before the using block disposes the writer.
        sw.Close();
        }
      }
      catch (Exception ouch)
      {
        // A failure to write the cfg is only logged, and this session's choices are then not
        // stored for the next start.
        output_box.Items.Add("Configuration file error: " + ouch.Message);
      }
    }
	}
}
