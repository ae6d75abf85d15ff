/*
 * Extends a WinForms status bar with three child controls laid over its panels: a circular
 * progress indicator, a device picture and a text label. The Set...Panel properties switch chosen
 * panels to owner-draw, so the status bar raises DrawItem for them. The DrawItem handler then
 * moves each child onto its panel's bounds by fixed panel index. Callers control what shows:
 * StartProgressBar and StopProgressBar show and hide the spinner, DeviceModel shows or hides the
 * picture, and WlinkActivityText sets the label text.
 */
using CircularProgressBar;
using TaldaLia.Device;
using TaldaLia.Properties;
using System;
using System.Drawing;
using System.Windows.Forms;
using WinFormAnimation;

namespace TaldaLia.UserInterface
{
  public class ProgressStatusBar : StatusBar
  {
    private int _progressBarPanel = -1;
    private int _activityTextPanel = -1;
    private int _pictureBoxPanel = -1;
    private readonly CircularProgressBar.CircularProgressBar circularProgressBarWlink = new CircularProgressBar.CircularProgressBar();
    private readonly PictureBox picBoxBarryType = new PictureBox();
    private readonly Label labelBarryType = new Label();

    /// <summary>
    /// The spinner and the picture both start hidden, so only the label can show until a caller
    /// starts progress or sets a device model. Adding the three as child controls lets them paint
    /// over the panels they are moved onto.
    /// </summary>
    public ProgressStatusBar() : base()
    {
      circularProgressBarWlink.Hide();
      setProgressBarProperties();

      picBoxBarryType.SizeMode = PictureBoxSizeMode.StretchImage;
      picBoxBarryType.Padding = new Padding(1, 2, 1, 1);
      picBoxBarryType.Hide();

      Controls.Add(circularProgressBarWlink);
      Controls.Add(labelBarryType);
      Controls.Add(picBoxBarryType);

      DrawItem += ProgressStatusBar_DrawItem;
      labelBarryType.TextAlign = ContentAlignment.MiddleLeft;
    }

    /// <summary>
    /// Runs on each owner-drawn panel repaint, so the children follow panel bounds after resizes.
    /// Placement uses the fixed indices 0, 2 and 3, not the stored panel fields. Indices 1 and 4
    /// place nothing.
    /// </summary>
    private void ProgressStatusBar_DrawItem(object sender, StatusBarDrawItemEventArgs sbdevent)
    {
      ProgressStatusBar psb = (ProgressStatusBar)sender;

      switch (sbdevent.Index)
      {
        case 0:
          // Only the location follows the panel, and the spinner keeps the 42 by 42 size set in
          // setProgressBarProperties.
          circularProgressBarWlink.Location = new Point(sbdevent.Bounds.X, sbdevent.Bounds.Y);
          break;

        case 1:  // action text field
        case 4:  // Waring Text
          break;

        case 2:  // Barryvox B oder S
          picBoxBarryType.Location = new Point(sbdevent.Bounds.X, sbdevent.Bounds.Y);
          picBoxBarryType.Size = new Size(sbdevent.Bounds.Width, sbdevent.Bounds.Height);
          break;

        case 3:
          labelBarryType.Location = new Point(sbdevent.Bounds.X, sbdevent.Bounds.Y);
          labelBarryType.Size = new Size(sbdevent.Bounds.Width, sbdevent.Bounds.Height);
          break;
      }
    }

    /// <summary>
    /// Sets the spinner's starting look with Blocks style and a value of 68. StartProgressBar later
    /// switches the style to Marquee.
    /// </summary>
    private void setProgressBarProperties()
    {
      this.circularProgressBarWlink.Size = new Size(42, 42);
      this.circularProgressBarWlink.AnimationFunction = KnownAnimationFunctions.Liner;
      this.circularProgressBarWlink.AnimationSpeed = 500;
      this.circularProgressBarWlink.BackColor = Color.Transparent;
      this.circularProgressBarWlink.ForeColor = Color.FromArgb(255, 255, 255);
      this.circularProgressBarWlink.InnerColor = Color.FromArgb(47, 75, 96);
      this.circularProgressBarWlink.InnerMargin = 0;
      this.circularProgressBarWlink.InnerWidth = -1;
      this.circularProgressBarWlink.MarqueeAnimationSpeed = 2000;
      this.circularProgressBarWlink.Name = "circularProgressBarWriteSettings";
      this.circularProgressBarWlink.OuterColor = Color.LightSteelBlue;
      this.circularProgressBarWlink.OuterMargin = -20;
      this.circularProgressBarWlink.OuterWidth = 20;
      this.circularProgressBarWlink.ProgressColor = Color.FromArgb(52, 142, 204);
      this.circularProgressBarWlink.ProgressWidth = 8;
      this.circularProgressBarWlink.SecondaryFont = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
      this.circularProgressBarWlink.StartAngle = 270;
      this.circularProgressBarWlink.Step = 1;
      this.circularProgressBarWlink.Style = ProgressBarStyle.Blocks;
      this.circularProgressBarWlink.SubscriptColor = Color.FromArgb(166, 166, 166);
      this.circularProgressBarWlink.SubscriptMargin = new Padding(10, -60, 0, 0);
      this.circularProgressBarWlink.SubscriptText = "";
      this.circularProgressBarWlink.SuperscriptColor = Color.Gray;
      this.circularProgressBarWlink.SuperscriptMargin = new Padding(3, 8, 0, 0);
      this.circularProgressBarWlink.SuperscriptText = "";
      this.circularProgressBarWlink.TextMargin = new Padding(3, 3, 0, 0);
      this.circularProgressBarWlink.Value = 68;
    }

    public int SetActivityTextPanel
    {
      get { return _activityTextPanel; }
      // Marking the panel OwnerDraw is what makes DrawItem fire for it. An index outside Panels
      // makes the indexer throw after the field has already changed.
      set
      {
        _activityTextPanel = value;
        this.Panels[_activityTextPanel].Style = StatusBarPanelStyle.OwnerDraw;
      }
    }

    public int SetProgressBarPanel
    {
      get { return _progressBarPanel; }
      set
      {
        _progressBarPanel = value;
        this.Panels[_progressBarPanel].Style = StatusBarPanelStyle.OwnerDraw;
      }
    }

    public int SetPictureBoxPanel
    {
      get { return _pictureBoxPanel; }
      set
      {
        _pictureBoxPanel = value;
        this.Panels[_pictureBoxPanel].Style = StatusBarPanelStyle.OwnerDraw;
      }
    }

    /// <summary>
    /// Write-only. A value without a case here leaves the picture as it was.
    /// </summary>
    public DeviceModel DeviceModel
    {
      set
      {
        switch (value)
        {
          case DeviceModel.Unknown:
            picBoxBarryType.Hide();
            break;

          case DeviceModel.ModelB:
            picBoxBarryType.Image = Resources.ModelB_frontal_small;
            picBoxBarryType.Show();
            break;

          case DeviceModel.ModelS:
            picBoxBarryType.Image = Resources.ModelS_frontal_small;
            picBoxBarryType.Show();
            break;
        }

      }
    }

    public void StartProgressBar()
    {
      // Marquee gives continuous animation instead of a fixed value. StopProgressBar only hides
      // the control, so the style stays Marquee afterwards.
      circularProgressBarWlink.Style = ProgressBarStyle.Marquee;
      circularProgressBarWlink.Show();
    }

    public void StopProgressBar()
    {
      circularProgressBarWlink.Hide();
    }

    /// <summary>
    /// Reads and writes the label that DrawItem places on panel 3.
    /// </summary>
    public string WlinkActivityText
    {
      get { return labelBarryType.Text; }
      set { labelBarryType.Text = value; }
    }

  }
}
