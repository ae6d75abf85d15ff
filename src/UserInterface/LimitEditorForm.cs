/*
 * Edits a LimitSetList in place: the combo box picks one LimitSet, whose numeric limits are shown
 * as text in the boxes, and the list-wide checkup interval and file version sit above them.
 * Whenever the shown set is left, whether by switching, adding or pressing OK,
 * ApplyControlData2LimitSet parses every box back into that set through the ApplyData overloads.
 * Any text that does not parse turns its box red and blocks the step. lastSelectedIndex records
 * which set the boxes currently belong to, with -1 meaning none, so nothing is written back.
 * Values written during switches or adds stay in the caller's list even if the dialog is later
 * cancelled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TaldaLia.Predefines;

namespace TaldaLia.UserInterface
{
	public partial class LimitEditorForm : Form
	{
		/// <summary>
		/// The caller's list; every add, delete and write-back changes it directly.
		/// </summary>
		private LimitSetList limitSetList;
		/// <summary>
		/// Index of the set whose values the boxes show; -1 tells
		/// comboBoxLimitSet_SelectedIndexChanged to load the new set without writing the boxes into
		/// any set.
		/// </summary>
		private int lastSelectedIndex = -1;

		public LimitEditorForm(LimitSetList limitSetList)
		{
			InitializeComponent();

			// Keeps the dialog on the primary screen with a 48-pixel margin, e.g. on a
			// 768-pixel-high monitor a 900-pixel form becomes 720 high.
			if (SystemInformation.PrimaryMonitorSize.Height - 48 < this.Height)
			{
				this.Height = SystemInformation.PrimaryMonitorSize.Height - 48;
			}

			// Scrolling of the limits panel is switched on only outside the designer.
			if (!DesignMode)
			{
				panelLimits.AutoScroll = true;
			}

			this.limitSetList = limitSetList;

			// general data
			textBoxGoldenDeviceCheckupValue.Text = limitSetList.TestAdapterCheckupInterval.ToString();
			textBoxFileVersion.Text = limitSetList.FileVersion.ToString();

			// With no sets, nothing is selected and lastSelectedIndex stays -1; OK then validates
			// the boxes into a throwaway set.
			if (limitSetList.Count < 1)
			{
				return;
			}

			UpdateLimitSetSelector();

			// Resetting to -1 before selecting makes the change handler load set 0 rather than
			// write the boxes into a set.
			lastSelectedIndex = -1;
			comboBoxLimitSet.SelectedIndex = 0;
		}

		/// <summary>
		/// Rebuilds the combo items from the list, so any index kept from before must be reset or
		/// re-chosen by the caller afterwards.
		/// </summary>
		private void UpdateLimitSetSelector()
		{
			comboBoxLimitSet.Items.Clear();
			// Items have no display member set, so the combo shows each LimitSet by its string
			// form.
			comboBoxLimitSet.Items.AddRange(limitSetList.ToArray());
		}

		private void toolStripButtonAdd_Click(object sender, EventArgs e)
		{
			// The boxes are validated and stored before the new-set dialog opens. With nothing
			// selected, a temporary set takes the per-set values, so only the check and the
			// list-wide fields matter.
			if (!ApplyControlData2LimitSet((LimitSet)comboBoxLimitSet.SelectedItem ?? new LimitSet()))
			{
				MessageBox.Show(MultiLang.ml.ml_string(361, "Some entered data is not valid. Please check all settings."), MultiLang.ml.ml_string(128, "Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			// Only the identifying fields come from this modal dialog; all limits of the new set
			// are copied from the boxes.
			LimitEditorNewSetForm limitEditorNewSetForm = new LimitEditorNewSetForm();

			if (limitEditorNewSetForm.ShowDialog() == DialogResult.OK)
			{
				LimitSet newSet = new LimitSet();

				newSet.Model = limitEditorNewSetForm.Model;
				newSet.TesterModel = limitEditorNewSetForm.TesterModel;
				newSet.SwVersion = limitEditorNewSetForm.SwVersion;
				newSet.HwVersion = limitEditorNewSetForm.HwVersion;

				// The result is not checked: the boxes passed validation at the start of this
				// handler and cannot change while the modal dialog is open.
				ApplyControlData2LimitSet(newSet);

				// The new set is appended, so its index is the last one after the combo is
				// rebuilt.
				limitSetList.Add(newSet);
				UpdateLimitSetSelector();
				// Setting the index runs comboBoxLimitSet_SelectedIndexChanged with the old
				// lastSelectedIndex. Because the list only grew at its end, that earlier index
				// still names the set the boxes came from.
				comboBoxLimitSet.SelectedIndex = comboBoxLimitSet.Items.Count - 1;
				// Loads the new set explicitly, so the boxes show it whatever the change handler
				// did.
				ApplyLimitSet2Controls((LimitSet)comboBoxLimitSet.Items[comboBoxLimitSet.SelectedIndex]);
			}
		}

		private void toolStripButtonDelete_Click(object sender, EventArgs e)
		{
			// At least one set is always kept, so deleting never empties the list.
			if(limitSetList.Count <= 1)
			{
				return;
			}
			// The removed set's box values are not written back, so unsaved edits to it are simply
			// dropped.
			limitSetList.RemoveAt(comboBoxLimitSet.SelectedIndex);
			UpdateLimitSetSelector();
			// Without this reset, selecting index 0 would write the deleted set's box values into
			// whatever set now sits at the old index.
			lastSelectedIndex = -1;
			comboBoxLimitSet.SelectedIndex = 0;
		}

		private void comboBoxLimitSet_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (comboBoxLimitSet.SelectedIndex == lastSelectedIndex)
			{
				return;
			}

			// Writes the boxes into the set being left before loading the new one. Valid fields
			// are stored even when another field fails, because ApplyData handles each field on
			// its own.
			if (lastSelectedIndex == -1 || ApplyControlData2LimitSet((LimitSet)comboBoxLimitSet.Items[lastSelectedIndex]))
			{
				ApplyLimitSet2Controls(limitSetList[comboBoxLimitSet.SelectedIndex]);
				lastSelectedIndex = comboBoxLimitSet.SelectedIndex;
			}
			else
			{
				MessageBox.Show(MultiLang.ml.ml_string(361, "Some entered data is not valid. Please check all settings."), MultiLang.ml.ml_string(128, "Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				// Example: showing set 1, the user picks set 3 while a box holds "x". The write
				// into set 1 fails, the message shows, and the combo returns to 1 with the red box
				// still visible.
				comboBoxLimitSet.SelectedIndex = lastSelectedIndex;
			}
		}

		private void textBox_TextChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Fills every box from the set through ToString, so each box then holds text that
		/// ApplyData can parse back to the same number.
		/// </summary>
		private void ApplyLimitSet2Controls(LimitSet set)
		{
			textBoxServiceInterval.Text = set.DeviceServiceInterval.ToString();
			textBoxPowerCycleTime.Text = set.TesterPowerCycleTime.ToString();

			textBoxEnvironmentMin.Text = set.EnvironmentValueMin.ToString();
			textBoxEnvironmentMax.Text = set.EnvironmentValueMax.ToString();
			textBoxEnvironmentMeasureTime.Text = set.EnvironmentMeasureTime.ToString();

			textBoxCurrentMin.Text = set.CurrentValueMin.ToString();
			textBoxCurrentMax.Text = set.CurrentValueMax.ToString();

			textBoxMinVoltageMin.Text = set.MinVoltageValueMin.ToString();
			textBoxMinVoltageMax.Text = set.MinVoltageValueMax.ToString();
			textBoxMinVoltageAntXMin.Text = set.MinVoltageXAntTxValueMin.ToString();
			textBoxMinVoltageAntXMax.Text = set.MinVoltageXAntTxValueMax.ToString();

			textBoxMaxVoltageMin.Text = set.MaxVoltageValueMin.ToString();
			textBoxMaxVoltageMax.Text = set.MaxVoltageValueMax.ToString();
			textBoxMaxVoltageAntXMin.Text = set.MaxVoltageXAntTxValueMin.ToString();
			textBoxMaxVoltageAntXMax.Text = set.MaxVoltageXAntTxValueMax.ToString();

			textBoxAntennaXMin.Text = set.AntennaXAntRxValueMin.ToString();
			textBoxAntennaXMax.Text = set.AntennaXAntRxValueMax.ToString();
			textBoxAntennaYMin.Text = set.AntennaYAntRxValueMin.ToString();
			textBoxAntennaYMax.Text = set.AntennaYAntRxValueMax.ToString();
			textBoxAntennaZMin.Text = set.AntennaZAntRxValueMin.ToString();
			textBoxAntennaZMax.Text = set.AntennaZAntRxValueMax.ToString();

			textBoxFrequencyMin.Text = set.FrequencyValueMin.ToString();
			textBoxFrequencyMax.Text = set.FrequencyValueMax.ToString();
			textBoxFrequencyMeasureTime.Text = set.FrequencyMeasureTime.ToString();

			textBoxBacklightOffMin.Text = set.BacklightOffValueMin.ToString();
			textBoxBacklightOffMax.Text = set.BacklightOffValueMax.ToString();
			textBoxBacklightDeltaMin.Text = set.BacklightDeltaValueMin.ToString();
			textBoxBacklightDeltaMax.Text = set.BacklightDeltaValueMax.ToString();

			textBoxLightSensorEnvironmentMin.Text = set.LightSensorEnvironmentValueMin.ToString();
			textBoxLightSensorEnvironmentMax.Text = set.LightSensorEnvironmentValueMax.ToString();
			textBoxLightSensorDeltaMin.Text = set.LightSensorDeltaValueMin.ToString();
			textBoxLightSensorDeltaMax.Text = set.LightSensorDeltaValueMax.ToString();

			textBoxSenderLedOffMin.Text = set.SenderLedOffValueMin.ToString();
			textBoxSenderLedOffMax.Text = set.SenderLedOffValueMax.ToString();
			textBoxSenderLedDeltaMin.Text = set.SenderLedDeltaValueMin.ToString();
			textBoxSenderLedDeltaMax.Text = set.SenderLedDeltaValueMax.ToString();

			textBoxButtonsTimeout.Text = set.ButtonTimeoutTime.ToString();

			textBoxSpeakerMin.Text = set.SpeakerValueMin.ToString();
			textBoxSpeakerMax.Text = set.SpeakerValueMax.ToString();
			textBoxSpeakerMeasureTime.Text = set.SpeakerMeasureTime.ToString();

			textBoxEarPhoneMin.Text = set.EarPhoneValueMin.ToString();
			textBoxEarPhoneMax.Text = set.EarPhoneValueMax.ToString();
			textBoxEarPhoneMeasureTime.Text = set.EarPhoneMeasureTime.ToString();

			textBoxWLinkSwitchTime.Text = set.WlinkSwitchTime.ToString();

			textBoxAccelerationXDiffMin.Text = set.AccelerationXdiffValueMin.ToString();
			textBoxAccelerationXDiffMax.Text = set.AccelerationXdiffValueMax.ToString();
			textBoxAccelerationYDiffMin.Text = set.AccelerationYdiffValueMin.ToString();
			textBoxAccelerationYDiffMax.Text = set.AccelerationYdiffValueMax.ToString();
			textBoxAccelerationZDiffMin.Text = set.AccelerationZdiffValueMin.ToString();
			textBoxAccelerationZDiffMax.Text = set.AccelerationZdiffValueMax.ToString();

			textBoxBatteriesMin.Text = set.BatteriesValueMin.ToString();
			textBoxBatteriesMax.Text = set.BatteriesValueMax.ToString();

			// Walks three levels: the form's panels, the panels inside them, and text boxes
			// directly in those. Boxes at that depth get the normal window colour. Boxes nested
			// deeper keep their colour until ApplyData next parses them.
			foreach (System.Windows.Forms.Control c in this.Controls)
			{
				if (c is Panel)
				{
					foreach (System.Windows.Forms.Control c2 in ((Panel)c).Controls)
					{
						if (c2 is Panel)
						{
							foreach (System.Windows.Forms.Control c3 in ((Panel)c2).Controls)
							{
								if (c3 is TextBox)
								{
									((TextBox)c3).BackColor = SystemColors.Window;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns false if any box fails. Every box is still parsed, because dataValid travels by
		/// ref instead of stopping at the first error, so all bad boxes are marked red in one pass.
		/// </summary>
		private bool ApplyControlData2LimitSet(LimitSet limitSet)
		{
			bool dataValid = true;

			// The list-wide fields are stored on every call, whichever set is passed in, including
			// the temporary set used when nothing is selected.
			limitSetList.TestAdapterCheckupInterval = ApplyData(limitSetList.TestAdapterCheckupInterval, textBoxGoldenDeviceCheckupValue, ref dataValid);
			limitSetList.FileVersion = ApplyData(limitSetList.FileVersion, textBoxFileVersion, ref dataValid);


			limitSet.DeviceServiceInterval = ApplyData(limitSet.DeviceServiceInterval, textBoxServiceInterval, ref dataValid);
			limitSet.TesterPowerCycleTime = ApplyData(limitSet.TesterPowerCycleTime, textBoxPowerCycleTime, ref dataValid);
			
			limitSet.EnvironmentValueMin = ApplyData(limitSet.EnvironmentValueMin, textBoxEnvironmentMin, ref dataValid);
			limitSet.EnvironmentValueMax = ApplyData(limitSet.EnvironmentValueMax, textBoxEnvironmentMax, ref dataValid);
			limitSet.EnvironmentMeasureTime = ApplyData(limitSet.EnvironmentMeasureTime, textBoxEnvironmentMeasureTime, ref dataValid);
			
			limitSet.CurrentValueMin = ApplyData(limitSet.CurrentValueMin, textBoxCurrentMin, ref dataValid);
			limitSet.CurrentValueMax = ApplyData(limitSet.CurrentValueMax, textBoxCurrentMax, ref dataValid);
			
			limitSet.MinVoltageValueMin = ApplyData(limitSet.MinVoltageValueMin, textBoxMinVoltageMin, ref dataValid);
			limitSet.MinVoltageValueMax = ApplyData(limitSet.MinVoltageValueMax, textBoxMinVoltageMax, ref dataValid);
			limitSet.MinVoltageXAntTxValueMin = ApplyData(limitSet.MinVoltageXAntTxValueMin, textBoxMinVoltageAntXMin, ref dataValid);
			limitSet.MinVoltageXAntTxValueMax = ApplyData(limitSet.MinVoltageXAntTxValueMax, textBoxMinVoltageAntXMax, ref dataValid);
			
			limitSet.MaxVoltageValueMin = ApplyData(limitSet.MaxVoltageValueMin, textBoxMaxVoltageMin, ref dataValid);
			limitSet.MaxVoltageValueMax = ApplyData(limitSet.MaxVoltageValueMax, textBoxMaxVoltageMax, ref dataValid);
			limitSet.MaxVoltageXAntTxValueMin = ApplyData(limitSet.MaxVoltageXAntTxValueMin, textBoxMaxVoltageAntXMin, ref dataValid);
			limitSet.MaxVoltageXAntTxValueMax = ApplyData(limitSet.MaxVoltageXAntTxValueMax, textBoxMaxVoltageAntXMax, ref dataValid);
			
			limitSet.AntennaXAntRxValueMin = ApplyData(limitSet.AntennaXAntRxValueMin, textBoxAntennaXMin, ref dataValid);
			limitSet.AntennaXAntRxValueMax = ApplyData(limitSet.AntennaXAntRxValueMax, textBoxAntennaXMax, ref dataValid);
			limitSet.AntennaYAntRxValueMin = ApplyData(limitSet.AntennaYAntRxValueMin, textBoxAntennaYMin, ref dataValid);
			limitSet.AntennaYAntRxValueMax = ApplyData(limitSet.AntennaYAntRxValueMax, textBoxAntennaYMax, ref dataValid);
			limitSet.AntennaZAntRxValueMin = ApplyData(limitSet.AntennaZAntRxValueMin, textBoxAntennaZMin, ref dataValid);
			limitSet.AntennaZAntRxValueMax = ApplyData(limitSet.AntennaZAntRxValueMax, textBoxAntennaZMax, ref dataValid);
			
			limitSet.FrequencyValueMin = ApplyData(limitSet.FrequencyValueMin, textBoxFrequencyMin, ref dataValid);
			limitSet.FrequencyValueMax = ApplyData(limitSet.FrequencyValueMax, textBoxFrequencyMax, ref dataValid);
			limitSet.FrequencyMeasureTime = ApplyData(limitSet.FrequencyMeasureTime, textBoxFrequencyMeasureTime, ref dataValid);

			limitSet.BacklightOffValueMin = ApplyData(limitSet.BacklightOffValueMin, textBoxBacklightOffMin, ref dataValid);
			limitSet.BacklightOffValueMax = ApplyData(limitSet.BacklightOffValueMax, textBoxBacklightOffMax, ref dataValid);
			limitSet.BacklightDeltaValueMin = ApplyData(limitSet.BacklightDeltaValueMin, textBoxBacklightDeltaMin, ref dataValid);
			limitSet.BacklightDeltaValueMax = ApplyData(limitSet.BacklightDeltaValueMax, textBoxBacklightDeltaMax, ref dataValid);
			
			limitSet.LightSensorEnvironmentValueMin = ApplyData(limitSet.LightSensorEnvironmentValueMin, textBoxLightSensorEnvironmentMin, ref dataValid);
			limitSet.LightSensorEnvironmentValueMax = ApplyData(limitSet.LightSensorEnvironmentValueMax, textBoxLightSensorEnvironmentMax, ref dataValid);
			limitSet.LightSensorDeltaValueMin = ApplyData(limitSet.LightSensorDeltaValueMin, textBoxLightSensorDeltaMin, ref dataValid);
			limitSet.LightSensorDeltaValueMax = ApplyData(limitSet.LightSensorDeltaValueMax, textBoxLightSensorDeltaMax, ref dataValid);

			limitSet.SenderLedOffValueMin = ApplyData(limitSet.SenderLedOffValueMin, textBoxSenderLedOffMin, ref dataValid);
			limitSet.SenderLedOffValueMax = ApplyData(limitSet.SenderLedOffValueMax, textBoxSenderLedOffMax, ref dataValid);
			limitSet.SenderLedDeltaValueMin = ApplyData(limitSet.SenderLedDeltaValueMin, textBoxSenderLedDeltaMin, ref dataValid);
			limitSet.SenderLedDeltaValueMax = ApplyData(limitSet.SenderLedDeltaValueMax, textBoxSenderLedDeltaMax, ref dataValid);

			limitSet.ButtonTimeoutTime = ApplyData(limitSet.ButtonTimeoutTime, textBoxButtonsTimeout, ref dataValid);
			
			limitSet.SpeakerValueMin = ApplyData(limitSet.SpeakerValueMin, textBoxSpeakerMin, ref dataValid);
			limitSet.SpeakerValueMax = ApplyData(limitSet.SpeakerValueMax, textBoxSpeakerMax, ref dataValid);
			limitSet.SpeakerMeasureTime = ApplyData(limitSet.SpeakerMeasureTime, textBoxSpeakerMeasureTime, ref dataValid);
			
			limitSet.EarPhoneValueMin = ApplyData(limitSet.EarPhoneValueMin, textBoxEarPhoneMin, ref dataValid);
			limitSet.EarPhoneValueMax = ApplyData(limitSet.EarPhoneValueMax, textBoxEarPhoneMax, ref dataValid);
			limitSet.EarPhoneMeasureTime = ApplyData(limitSet.EarPhoneMeasureTime, textBoxEarPhoneMeasureTime, ref dataValid);
			
			limitSet.WlinkSwitchTime = ApplyData(limitSet.WlinkSwitchTime, textBoxWLinkSwitchTime, ref dataValid);
			
			limitSet.AccelerationXdiffValueMin = ApplyData(limitSet.AccelerationXdiffValueMin, textBoxAccelerationXDiffMin, ref dataValid);
			limitSet.AccelerationXdiffValueMax = ApplyData(limitSet.AccelerationXdiffValueMax, textBoxAccelerationXDiffMax, ref dataValid);
			limitSet.AccelerationYdiffValueMin = ApplyData(limitSet.AccelerationYdiffValueMin, textBoxAccelerationYDiffMin, ref dataValid);
			limitSet.AccelerationYdiffValueMax = ApplyData(limitSet.AccelerationYdiffValueMax, textBoxAccelerationYDiffMax, ref dataValid);
			limitSet.AccelerationZdiffValueMin = ApplyData(limitSet.AccelerationZdiffValueMin, textBoxAccelerationZDiffMin, ref dataValid);
			limitSet.AccelerationZdiffValueMax = ApplyData(limitSet.AccelerationZdiffValueMax, textBoxAccelerationZDiffMax, ref dataValid);

			limitSet.BatteriesValueMin = ApplyData(limitSet.BatteriesValueMin, textBoxBatteriesMin, ref dataValid);
			limitSet.BatteriesValueMax = ApplyData(limitSet.BatteriesValueMax, textBoxBatteriesMax, ref dataValid);

			return dataValid;
		}

		/// <summary>
		/// Overload resolution picks the ApplyData version by the type of the property passed as
		/// oldValue, so each field is range-checked for its own type. Example: "42" returns 42 and
		/// clears the red mark; "abc" throws, so the box turns red, dataValid becomes false and the
		/// old value is returned, leaving the property unchanged.
		/// </summary>
		private int ApplyData(int oldValue, TextBox textBox, ref bool dataValid)
		{
			int returnValue = oldValue;
			try
			{
				// Parses as base 10; text that is not a number, or is out of range for int, throws
				// and is caught below.
				returnValue = Convert.ToInt32(textBox.Text, 10);
				textBox.BackColor = SystemColors.Window;
			}
			catch
			{
				textBox.BackColor = Color.Red;
				dataValid = false;
			}
			return returnValue;
		}

		private ushort ApplyData(ushort oldValue, TextBox textBox, ref bool dataValid)
		{
			ushort returnValue = oldValue;
			try
			{
				// Negative values and values above 65535 do not fit ushort, so they fail here,
				// e.g. "70000" marks the box red.
				returnValue = Convert.ToUInt16(textBox.Text, 10);
				textBox.BackColor = SystemColors.Window;
			}
			catch
			{
				textBox.BackColor = Color.Red;
				dataValid = false;
			}
			return returnValue;
		}

		private short ApplyData(short oldValue, TextBox textBox, ref bool dataValid)
		{
			short returnValue = oldValue;
			try
			{
				// Accepts -32768 to 32767; anything outside that range fails.
				returnValue = Convert.ToInt16(textBox.Text, 10);
				textBox.BackColor = SystemColors.Window;
			}
			catch
			{
				textBox.BackColor = Color.Red;
				dataValid = false;
			}
			return returnValue;
		}

		private uint ApplyData(uint oldValue, TextBox textBox, ref bool dataValid)
		{
			uint returnValue = oldValue;
			try
			{
				// Negative text or values above 4294967295 fail for uint.
				returnValue = Convert.ToUInt32(textBox.Text, 10);
				textBox.BackColor = SystemColors.Window;
			}
			catch
			{
				textBox.BackColor = Color.Red;
				dataValid = false;
			}
			return returnValue;
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			// Validates and stores the shown set, or a temporary set when the list is empty, so
			// the list-wide fields are still saved. The dialog stays open until every box parses.
			if (ApplyControlData2LimitSet((LimitSet)comboBoxLimitSet.SelectedItem ?? new LimitSet()))
			{
				// The OK button has no DialogResult of its own, so the result is set here before
				// closing.
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
			else
			{
				MessageBox.Show(MultiLang.ml.ml_string(361, "Some entered data is not valid. Please check all settings."), MultiLang.ml.ml_string(128, "Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		
		private void buttonCancel_Click(object sender, EventArgs e)
		{
			// The Cancel button's DialogResult is Cancel, so the caller sees Cancel; values
			// already written into the list during switches or adds remain.
			this.Close();
		}
	}
}
