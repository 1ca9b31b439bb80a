/*
 * Handles the input fields of three settings groups: the client 3 image transform and camera id,
 * the camera sensor, image properties and offset, and the zoom crop and smoothing filters. Each
 * Update handler reads its text boxes and falls back to a default when a value won't parse. It
 * then clamps the value, writes the normalised value back into the box, and copies it into form
 * fields and, for most groups, into appConfig before calling Save. The KeyDown handlers let
 * Return, the arrow keys and W/A/S/D/Q/E drive those same Update handlers. The Refresh methods
 * then set a tab button's Tag to null when every value is at its neutral default and to true
 * otherwise, and invalidate the button so it repaints.
 */
using System;
using System.Drawing;
using System.IO.Compression;
using System.IO.Pipes;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Numerics;
using System.Security.Principal;
using System.Windows.Forms;

using Garnoria.Data.Filtering;
using Garnoria.Utilities;

namespace Garnoria.Forms.PrizmApplication
{
  public partial class MainForm
  {
    #region Data transform

    #region Input

    /// <summary>
    /// Applies the client 3 expand factor and lens mode. Unparsable text becomes 0 and the value is
    /// clamped to [0, 1], so "1.7" is stored as 1 and "-0.2" as 0.
    /// </summary>
    private void btnNetwork3ImageTransformUpdate_Click(object sender, EventArgs e)
    {
      try
      {
        if (!StringUtilities.TryParseFloat(txtNetwork3ImageTransformExpand.Text, out float value))
        {
          value = 0.0f;
        }
        // SelectedIndex is -1 when the combo box has no selection, and that -1 is stored and
        // persisted as it stands.
        clientLensDistortionModeArray[3] = cbNetwork3ImageTransformLens.SelectedIndex;
        value = Math.Min(Math.Max(value, 0.0f), 1.0f);
        value = value.Round(6);
        // Writing the clamped value back keeps the text box in step with what is stored and saved.
        txtNetwork3ImageTransformExpand.Text = value.ToFloatString();
        clientImageExpandFactorArray[3] = value;
        // Both values go under the Streaming/Client3/Image path before the single Save, so the
        // configuration is written once per update.
        appConfig.SetValue(clientImageExpandFactorArray[3], new[] { "Streaming", "Client3", "Image", "ExpandFactor" });
        appConfig.SetValue(clientLensDistortionModeArray[3], new[] { "Streaming", "Client3", "Image", "LensDistortion" });
        appConfig.Save();
        // Repaints the tab marker, because a non-zero expand or non-zero lens mode makes the tab
        // count as modified.
        btnNetwork3Tab_Refresh();
        txtCalibrationConsole_AppendText(
          $"Recording client Image Expand: {value:F4}",
          $"Recording client Image Lens distortion: {cbNetwork3ImageTransformLens.SelectedItem:G}");
      }
      catch (Exception ex)
      {
        txtCalibrationConsole_AppendExceptionMessage(ex);
      }
    }

    /// <summary>
    /// Stores the camera id for client 3. Unparsable text falls back to 1, while a parsed negative
    /// number is clamped to 0, so "abc" gives 1 and "-5" gives 0.
    /// </summary>
    private void btnNetwork3DataUpdate_Click(object sender, EventArgs e)
    {
      try
      {
        if (!int.TryParse(txtNetwork3DataCameraId.Text, out int value))
        {
          value = 1;
        }
        value = Math.Max(value, 0);
        txtNetwork3DataCameraId.Text = value.ToString();
        clientCameraIdArray[3] = value;
        // The status bar is reloaded after clientCameraIdArray[3] changes, so it can show the new
        // id.
        MainForm_StatusBarLoad();
        appConfig.SetValue(clientCameraIdArray[3], new[] { "Streaming", "Client3", "Data", "CameraId" });
        // The protocol mode is not edited here; its current value is saved alongside the camera id
        // under the same Data path.
        appConfig.SetValue(clientProtocolModeArray[3], new[] { "Streaming", "Client3", "Data", "Protocol" });
        appConfig.Save();
        txtCalibrationConsole_AppendText(green500Color, $"Recording client Data Camera id: {value}");
      }
      catch (Exception ex)
      {
        txtCalibrationConsole_AppendExceptionMessage(ex);
      }
    }

    /// <summary>
    /// Return in any client 3 scale box applies the scale values through
    /// btnNetwork3ScaleUpdate_Click; every other key is left to the text box.
    /// </summary>
    private void txtNetwork3Scale_KeyDown(object sender, KeyEventArgs e)
    {
      try
      {
        if (sender is TextBox)
        {
          if (e.KeyCode == Keys.Return)
          {
            // The sender and event arguments are not read by the Update handlers, so null and
            // EventArgs.Empty are enough to reuse them.
            btnNetwork3ScaleUpdate_Click(null, EventArgs.Empty);
            e.Handled = true;
            // SuppressKeyPress stops the Return from also going on to the text box as a KeyPress.
            e.SuppressKeyPress = true;
          }
        }
      }
      catch (Exception ex)
      {
        txtCalibrationConsole_AppendExceptionMessage(ex);
      }
    }

    /// <summary>
    /// Return commits the expand factor together with the current lens combo selection through the
    /// same path the Update button uses.
    /// </summary>
    private void txtNetwork3ImageTransformExpand_KeyDown(object sender, KeyEventArgs e)
    {
      try
      {
        if (sender is TextBox)
        {
          if (e.KeyCode == Keys.Return)
          {
            btnNetwork3ImageTransformUpdate_Click(null, EventArgs.Empty);
            e.Handled = true;
            e.SuppressKeyPress = true;
          }
        }
      }
      catch (Exception ex)
      {
        txtCalibrationConsole_AppendExceptionMessage(ex);
      }
    }

    /// <summary>
    /// Return commits the camera id, with its default-and-clamp rules, from the keyboard.
    /// </summary>
    private void txtNetwork3DataCameraId_KeyDown(object sender, KeyEventArgs e)
    {
      try
      {
        if (sender is TextBox)
        {
          if (e.KeyCode == Keys.Return)
          {
            btnNetwork3DataUpdate_Click(null, EventArgs.Empty);
            e.Handled = true;
            e.SuppressKeyPress = true;
          }
        }
      }
      catch (Exception ex)
      {
        txtCalibrationConsole_AppendExceptionMessage(ex);
      }
    }

    #endregion

    #region UI

    /// <summary>
    /// Marks the client 3 tab as modified unless every transform setting is neutral. Neutral means
    /// position and rotation axes mapped 0, 1, 2 in order, all six scales exactly 1, expand 0 and
    /// lens mode 0.
    /// </summary>
    private void btnNetwork3Tab_Refresh()
    {
      try
      {
        // The float comparisons are exact, so a scale of 0.9999999 already counts as changed and
        // sets the Tag.
        if (clientAxesPositionXModeArray[3] == 0
          && clientAxesPositionYModeArray[3] == 1
          && clientAxesPositionZModeArray[3] == 2
          && clientAxesRotationXModeArray[3] == 0
          && clientAxesRotationYModeArray[3] == 1
          && clientAxesRotationZModeArray[3] == 2
          && clientScalePositionXArray[3] == 1.0f
          && clientScalePositionYArray[3] == 1.0f
          && clientScalePositionZArray[3] == 1.0f
          && clientScaleRotationXArray[3] == 1.0f
          && clientScaleRotationYArray[3] == 1.0f
          && clientScaleRotationZArray[3] == 1.0f
          && clientImageExpandFactorArray[3] == 0.0f
          && clientLensDistortionModeArray[3] == 0)
        {
          btnNetwork3Tab.Tag = null;
        }
        else
        {
          btnNetwork3Tab.Tag = true;
        }
        // Invalidate asks for a repaint, so the button's drawing can pick up the new Tag value.
        btnNetwork3Tab.Invalidate();
      }
      catch (Exception ex)
      {
        txtCalibrationConsole_AppendExceptionMessage(ex);
      }
    }

    #endregion

    #endregion

    #region Camera settings

    #region Input

    /// <summary>
    /// Applies sensor resolution and matrix size. Unparsable fields fall back to 1920, 1080, 0.036
    /// and 0.024. Parsed negatives are raised to 0, with no upper bound, so "-10" becomes 0 while
    /// "abc" becomes 1920. This handler has no try/catch of its own.
    /// </summary>
    private void btnCameraSettingsSensorUpdate_Click(object sender, EventArgs e)
    {
      if (!int.TryParse(txtCameraSettingsPixelWidth.Text, out int pixelWidthValue))
      {
        pixelWidthValue = 1920;
      }
      if (!int.TryParse(txtCameraSettingsPixelHeight.Text, out int pixelHeightValue))
      {
        pixelHeightValue = 1080;
      }
      if (!StringUtilities.TryParseFloat(txtCameraSettingsMatrixWidth.Text, out float matrixWidthValue))
      {
        matrixWidthValue = 0.036f;
      }
      if (!StringUtilities.TryParseFloat(txtCameraSettingsMatrixHeight.Text, out float matrixHeightValue))
      {
        matrixHeightValue = 0.024f;
      }
      pixelWidthValue = Math.Max(pixelWidthValue, 0);
      pixelHeightValue = Math.Max(pixelHeightValue, 0);
      matrixWidthValue = Math.Max(matrixWidthValue, 0.0f);
      matrixHeightValue = Math.Max(matrixHeightValue, 0.0f);
      // Only the two matrix sizes go through Round(6); the pixel counts are integers already.
      matrixWidthValue = matrixWidthValue.Round(6);
      matrixHeightValue = matrixHeightValue.Round(6);
      txtCameraSettingsPixelWidth.Text = pixelWidthValue.ToString();
      txtCameraSettingsPixelHeight.Text = pixelHeightValue.ToString();
      txtCameraSettingsMatrixWidth.Text = matrixWidthValue.ToFloatString();
      txtCameraSettingsMatrixHeight.Text = matrixHeightValue.ToFloatString();
      // The fields are assigned from the clamped values before SetValue, so the configuration and
      // the form fields hold the same numbers.
      sensorPixelWidth = pixelWidthValue;
      sensorPixelHeight = pixelHeightValue;
      sensorMatrixWidth = matrixWidthValue;
      sensorMatrixHeight = matrixHeightValue;
      appConfig.SetValue(sensorPixelWidth, new[] { "Streaming", "CameraSettings", "Sensor", "PixelWidth" });
      appConfig.SetValue(sensorPixelHeight, new[] { "Streaming", "CameraSettings", "Sensor", "PixelHeight" });
      appConfig.SetValue(sensorMatrixWidth, new[] { "Streaming", "CameraSettings", "Sensor", "MatrixWidth" });
      appConfig.SetValue(sensorMatrixHeight, new[] { "Streaming", "CameraSettings", "Sensor", "MatrixHeight" });
      appConfig.Save();
      txtCalibrationConsole_AppendText(
        $"Camera settings Pixel size: {pixelWidthValue}    {pixelHeightValue}",
        $"Camera settings Matrix size: {matrixWidthValue:F4}    {matrixHeightValue:F4}");
    }

    /// <summary>
    /// Applies ISO, aperture, shutter speed and diaphragm blade count. Defaults for unparsable text
    /// are 100, 2.8, 0.1 (one tenth) and 8. This handler, like the sensor one, has no try/catch.
    /// </summary>
    private void btnCameraSettingsImageUpdate_Click(object sender, EventArgs e)
    {
      if (!int.TryParse(txtCameraSettingsIso.Text, out int isoValue))
      {
        isoValue = 100;
      }
      if (!StringUtilities.TryParseFloat(txtCameraSettingsAperture.Text, out float apertureValue))
      {
        apertureValue = 2.8f;
      }
      if (!StringUtilities.TryParseFloat(txtCameraSettingsShutter.Text, out float shutterSpeedValue))
      {
        shutterSpeedValue = 1.0f / 10.0f;
      }
      if (!int.TryParse(txtCameraSettingsBladeCount.Text, out int diaphragmBladeCountValue))
      {
        diaphragmBladeCountValue = 8;
      }
      // ISO, aperture and shutter only get a lower bound of 0, while the blade count is held in
      // [4, 16]. For example, "20" becomes 16, "2" becomes 4 and "abc" becomes 8.
      isoValue = Math.Max(isoValue, 0);
      apertureValue = Math.Max(apertureValue, 0.0f);
      shutterSpeedValue = Math.Max(shutterSpeedValue, 0.0f);
      diaphragmBladeCountValue = Math.Min(Math.Max(diaphragmBladeCountValue, 4), 16);
      apertureValue = apertureValue.Round(6);
      shutterSpeedValue = shutterSpeedValue.Round(6);
      // Each box is rewritten with its final value, so a clamped blade count appears in the UI
      // straight away.
      txtCameraSettingsIso.Text = isoValue.ToString();
      txtCameraSettingsAperture.Text = apertureValue.ToFloatString();
      txtCameraSettingsShutter.Text = shutterSpeedValue.ToFloatString();
      txtCameraSettingsBladeCount.Text = diaphragmBladeCountValue.ToString();
      cameraISO = isoValue;
      cameraAperture = apertureValue;
      cameraShutterSpeed = shutterSpeedValue;
      cameraDiaphragmBladeCount = diaphragmBladeCountValue;
      appConfig.SetValue(cameraISO, new[] { "Streaming", "CameraSettings", "Properties", "ISO" });
      appConfig.SetValue(cameraAperture, new[] { "Streaming", "CameraSettings", "Properties", "Aperture" });
      appConfig.SetValue(cameraShutterSpeed, new[] { "Streaming", "CameraSettings", "Properties", "ShutterSpeed" });
      appConfig.SetValue(
        cameraDiaphragmBladeCount,
        new[] { "Streaming", "CameraSettings", "Properties", "DiaphragmBladeCount" });
      appConfig.Save();
      txtCalibrationConsole_AppendText(
        $"Camera settings ISO: {cameraISO}",
        $"Camera settings Aperture: {cameraAperture:F4}",
        $"Camera settings Shutter speed: {cameraShutterSpeed:F4}",
        $"Camera settings Diaphragm blade count: {cameraDiaphragmBladeCount}");
    }

    /// <summary>
    /// Rebuilds the offset position vector and rotation quaternion from the six offset boxes. No
    /// clamping is applied, and this handler calls no appConfig method and writes nothing to the
    /// console.
    /// </summary>
    private void btnCameraSettingsOffsetUpdate_Click(object sender, EventArgs e)
    {
      try
      {
        if (!StringUtilities.TryParseFloat(txtCameraSettingsOffsetPositionX.Text, out float positionX))
        {
          positionX = 0.0f;
        }
        if (!StringUtilities.TryParseFloat(txtCameraSettingsOffsetPositionY.Text, out float positionY))
        {
          positionY = 0.0f;
        }
        if (!StringUtilities.TryParseFloat(txtCameraSettingsOffsetPositionZ.Text, out float positionZ))
        {
          positionZ = 0.0f;
        }
        if (!StringUtilities.TryParseFloat(txtCameraSettingsOffsetRotationX.Text, out float rotationX))
        {
          rotationX = 0.0f;
        }
        if (!StringUtilities.TryParseFloat(txtCameraSettingsOffsetRotationY.Text, out float rotationY))
        {
          rotationY = 0.0f;
        }
        if (!StringUtilities.TryParseFloat(txtCameraSettingsOffsetRotationZ.Text, out float rotationZ))
        {
          rotationZ = 0.0f;
        }
        positionX = positionX.Round(6);
        positionY = positionY.Round(6);
        positionZ = positionZ.Round(6);
        rotationX = rotationX.Round(6);
        rotationY = rotationY.Round(6);
        rotationZ = rotationZ.Round(6);
        cameraSettingsOffsetPosition = new Vector3(positionX, positionY, positionZ);
        // The three angles are turned into a quaternion by QuaternionUtilities.Euler, and that
        // quaternion is what the rest of the form keeps.
        cameraSettingsOffsetRotation = QuaternionUtilities.Euler(rotationX, rotationY, rotationZ);
        // The angles shown afterwards are read back from the quaternion, not copied from the
        // input. The boxes therefore show whatever EulerAngles returns, which need not match the
        // typed text.
        var roundedRotation = QuaternionUtilities.EulerAngles(cameraSettingsOffsetRotation);
        txtCameraSettingsOffsetPositionX.Text = positionX.ToFloatString();
        txtCameraSettingsOffsetPositionY.Text = positionY.ToFloatString();
        txtCameraSettingsOffsetPositionZ.Text = positionZ.ToFloatString();
        txtCameraSettingsOffsetRotationX.Text = roundedRotation.X.ToFloatString();
        txtCameraSettingsOffsetRotationY.Text = roundedRotation.Y.ToFloatString();
        txtCameraSettingsOffsetRotationZ.Text = roundedRotation.Z.ToFloatString();
        // Refreshing the tab marker is needed because a non-zero offset flags the camera settings
        // tab.
        btnCameraSettingsTab_Refresh();
      }
      catch (Exception ex)
      {
        txtCalibrationConsole_AppendExceptionMessage(ex);
      }
    }

    /// <summary>
    /// Sets the averaging amount, an integer in [0, 100] with 0 used for unparsable text, on both
    /// the position and the rotation filter chains.
    /// </summary>
    private void btnCameraSettingsAverageFilterUpdate_Click(object sender, EventArgs e)
    {
      try
      {
        if (!int.TryParse(txtCameraSettingsAverageFilter.Text, out int value))
        {
          value = 0;
        }
        value = Math.Min(Math.Max(value, 0), 100);
        txtCameraSettingsAverageFilter.Text = value.ToString();
        ((AveragePositionFilter)cameraSettingsPositionFilterSet[0]).Amount = value;
        ((AverageRotationFilter)cameraSettingsRotationFilterSet[0]).Amount = value;
        // The one value is saved under a single AverageFilter key, since position and rotation
        // always receive the same amount here.
        appConfig.SetValue(
          value,
          new[] { "Streaming", "CameraSettings", "AverageFilter", "Amount" });
        appConfig.Save();
        btnCameraSettingsTab_Refresh();
        txtCalibrationConsole_AppendText($"Camera settings Average filter: {value}");
      }
      catch (Exception ex)
      {
        txtCalibrationConsole_AppendExceptionMessage(ex);
      }
    }

    /// <summary>
    /// Sets the interpolation amount, clamped to [0, 1] and passed through Round(6), on both filter
    /// chains. Unparsable text gives 0, and "1.5" is stored as 1.
    /// </summary>
    private void btnCameraSettingsLerpFilterUpdate_Click(object sender, EventArgs e)
    {
      try
      {
        if (!StringUtilities.TryParseFloat(txtCameraSettingsLerpFilter.Text, out var value))
        {
          value = 0f;
        }
        value = Math.Min(Math.Max(value, 0F), 1F);
        value = value.Round(6);
        txtCameraSettingsLerpFilter.Text = value.ToFloatString();
        ((LerpPositionFilter)cameraSettingsPositionFilterSet[1]).Amount = value;
        ((SlerpRotationFilter)cameraSettingsRotationFilterSet[1]).Amount = value;
        appConfig.SetValue(
          value,
          new[] { "Streaming", "CameraSettings", "LerpFilter", "Amount" });
        appConfig.Save();
        btnCameraSettingsTab_Refresh();
        txtCalibrationConsole_AppendText($"Camera settings Lerp filter: {value:F4}");
      }
      catch (Exception ex)
      {
        txtCalibrationConsole_AppendExceptionMessage(ex);
      }
    }

    /// <summary>
    /// Up and Down step the average filter amount by 1 and apply it at once, and Return applies the
    /// typed text.
    /// </summary>
    private void txtCameraSettingsAverageFilter_KeyDown(object sender, KeyEventArgs e)
    {
      try
      {
        if (sender is TextBox textBox)
        {
          if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
          {
            // Handled stays false for the arrow keys, so the text box still receives them after
            // the value has been stepped.
            e.Handled = false;
            if (!int.TryParse(textBox.Text, out var value))
            {
              value = 0;
            }
            if (e.KeyCode == Keys.Up)
            {
              value++;
            }
            else
            {
              value--;
            }
            // The stepped value is written into the box first because the Update handler reads the
            // box, not the local variable. Going past a bound is clamped there, so Up at 100 gives
            // 101 and then 100 again.
            textBox.Text = value.ToString();
            btnCameraSettingsAverageFilterUpdate_Click(null, EventArgs.Empty);
          }
          if (e.KeyCode == Keys.Return)
          {
            btnCameraSettingsAverageFilterUpdate_Click(null, EventArgs.Empty);
            e.Handled = true;
            e.SuppressKeyPress = true;
          }
        }
      }
      catch (Exception ex)
      {
        txtCalibrationConsole_AppendExceptionMessage(ex);
      }
    }

    /// <summary>
    /// Arrow keys step the lerp amount by zoomFocusProximateDelta and apply it; the Update handler
    /// then clamps the result to [0, 1]. Return applies the typed text.
    /// </summary>
    private void txtCameraSettingsLerpFilter_KeyDown(object sender, KeyEventArgs e)
    {
      try
      {
        if (sender is TextBox textBox)
        {
          if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
          {
            e.Handled = false;
            if (!StringUtilities.TryParseFloat(textBox.Text, out var value))
            {
              value = 0f;
            }
            if (e.KeyCode == Keys.Up)
            {
              value += zoomFocusProximateDelta;
            }
            else
            {
              value -= zoomFocusProximateDelta;
            }
            // The text box is the only channel to the Update handler, so the stepped value must be
            // written before the call.
            textBox.Text = SingleUtilities.ToFloatString(value);
            btnCameraSettingsLerpFilterUpdate_Click(null, EventArgs.Empty);
          }
          if (e.KeyCode == Keys.Return)
          {
            btnCameraSettingsLerpFilterUpdate_Click(null, EventArgs.Empty);
            e.Handled = true;
            e.SuppressKeyPress = true;
          }
        }
      }
      catch (Exception ex)
      {
        txtCalibrationConsole_AppendExceptionMessage(ex);
      }
    }

    /// <summary>
    /// Shared Return handler for the sensor boxes. It commits all four sensor values at once,
    /// whichever box has focus.
    /// </summary>
    private void txtCameraSettingsSensor_KeyDown(object sender, KeyEventArgs e)
    {
      try
      {
        if (sender is TextBox)
        {
          if (e.KeyCode == Keys.Return)
          {
            btnCameraSettingsSensorUpdate_Click(null, EventArgs.Empty);
            e.Handled = true;
            e.SuppressKeyPress = true;
          }
        }
      }
      catch (Exception ex)
      {
        txtCalibrationConsole_AppendExceptionMessage(ex);
      }
    }

    /// <summary>
    /// Shared Return handler for the image property boxes. It commits ISO, aperture, shutter and
    /// blade count together.
    /// </summary>
    private void txtCameraSettingsProperties_KeyDown(object sender, KeyEventArgs e)
    {
      try
      {
        if (sender is TextBox)
        {
          if (e.KeyCode == Keys.Return)
          {
            btnCameraSettingsImageUpdate_Click(null, EventArgs.Empty);
            e.Handled = true;
            e.SuppressKeyPress = true;
          }
        }
      }
      catch (Exception ex)
      {
        txtCalibrationConsole_AppendExceptionMessage(ex);
      }
    }

    /// <summary>
    /// Keyboard nudging for the offset position boxes. W and S move Y and A and D move X by
    /// zoomFocusTickSpread. Q and E turn the rotation about Z by zoomFocusProximateDelta. Up and
    /// Down step the focused box, and Return applies the boxes as typed.
    /// </summary>
    private void txtCameraSettingsOffsetPosition_KeyDown(object sender, KeyEventArgs e)
    {
      try
      {
        if (sender is TextBox textBox)
        {
          // These six letter keys are suppressed below, so the letters W, A, S, D, Q and E never
          // reach the text box as typed characters.
          if (e.KeyCode == Keys.W || e.KeyCode == Keys.A || e.KeyCode == Keys.S || e.KeyCode == Keys.D
            || e.KeyCode == Keys.Q || e.KeyCode == Keys.E)
          {
            switch (e.KeyCode)
            {
              case Keys.W:
                // The field is changed and its text box rewritten together. The Update call after
                // the switch re-reads every box and rebuilds the field from them, so a change made
                // only to the field would be overwritten.
                cameraSettingsOffsetPosition.Y += zoomFocusTickSpread;
                txtCameraSettingsOffsetPositionY.Text =
                  cameraSettingsOffsetPosition.Y.ToFloatString();
                break;
              case Keys.A:
                cameraSettingsOffsetPosition.X -= zoomFocusTickSpread;
                txtCameraSettingsOffsetPositionX.Text =
                  cameraSettingsOffsetPosition.X.ToFloatString();
                break;
              case Keys.S:
                cameraSettingsOffsetPosition.Y -= zoomFocusTickSpread;
                txtCameraSettingsOffsetPositionY.Text =
                  cameraSettingsOffsetPosition.Y.ToFloatString();
                break;
              case Keys.D:
                cameraSettingsOffsetPosition.X += zoomFocusTickSpread;
                txtCameraSettingsOffsetPositionX.Text =
                  cameraSettingsOffsetPosition.X.ToFloatString();
                break;
              case Keys.Q:
                // Rotation is changed through Euler angles: the quaternion is decomposed, Z is
                // shifted, and the quaternion is rebuilt. All three boxes are rewritten because
                // the decomposition can return different X and Y values from those typed.
                var roundedRotation1 = QuaternionUtilities.EulerAngles(cameraSettingsOffsetRotation);
                roundedRotation1.Z += zoomFocusProximateDelta;
                cameraSettingsOffsetRotation = QuaternionUtilities
                  .Euler(roundedRotation1.X, roundedRotation1.Y, roundedRotation1.Z);
                txtCameraSettingsOffsetRotationX.Text =
                  roundedRotation1.X.ToFloatString();
                txtCameraSettingsOffsetRotationY.Text =
                  roundedRotation1.Y.ToFloatString();
                txtCameraSettingsOffsetRotationZ.Text =
                  roundedRotation1.Z.ToFloatString();
                break;
              case Keys.E:
                var roundedRotation2 = QuaternionUtilities.EulerAngles(cameraSettingsOffsetRotation);
                roundedRotation2.Z -= zoomFocusProximateDelta;
                cameraSettingsOffsetRotation = QuaternionUtilities
                  .Euler(roundedRotation2.X, roundedRotation2.Y, roundedRotation2.Z);
                txtCameraSettingsOffsetRotationX.Text =
                  roundedRotation2.X.ToFloatString();
                txtCameraSettingsOffsetRotationY.Text =
                  roundedRotation2.Y.ToFloatString();
                txtCameraSettingsOffsetRotationZ.Text =
                  roundedRotation2.Z.ToFloatString();
                break;
            }
            // The Update handler is the single place that parses, passes each component through
            // Round(6), and refreshes the tab marker, so every nudge ends here.
            btnCameraSettingsOffsetUpdate_Click(null, EventArgs.Empty);
            e.Handled = true;
            e.SuppressKeyPress = true;
          }
          else if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
          {
            // Handled stays false so the arrow key still reaches the text box, as in the filter
            // boxes.
            e.Handled = false;
            // Up and Down change only the box that has focus, by zoomFocusTickSpread. For a
            // position box holding "1", Up writes 1 + zoomFocusTickSpread and then reapplies all
            // six boxes.
            if (!StringUtilities.TryParseFloat(textBox.Text, out var value))
            {
              value = 0f;
            }
            if (e.KeyCode == Keys.Up)
            {
              value += zoomFocusTickSpread;
            }
            else
            {
              value -= zoomFocusTickSpread;
            }
            textBox.Text = SingleUtilities.ToFloatString(value);
            btnCameraSettingsOffsetUpdate_Click(null, EventArgs.Empty);
          }
          else if (e.KeyCode == Keys.Return)
          {
            btnCameraSettingsOffsetUpdate_Click(null, EventArgs.Empty);
            e.Handled = true;
            e.SuppressKeyPress = true;
          }
        }
      }
      catch (Exception ex)
      {
        txtCalibrationConsole_AppendExceptionMessage(ex);
      }
    }

    /// <summary>
    /// Does the same as the position handler, including moving the position with W, A, S and D. The
    /// one difference is that Up and Down step the focused rotation box by zoomFocusProximateDelta,
    /// not by zoomFocusTickSpread.
    /// </summary>
    private void txtCameraSettingsOffsetRotation_KeyDown(object sender, KeyEventArgs e)
    {
      try
      {
        if (sender is TextBox textBox)
        {
          if (e.KeyCode == Keys.W || e.KeyCode == Keys.A || e.KeyCode == Keys.S || e.KeyCode == Keys.D
            || e.KeyCode == Keys.Q || e.KeyCode == Keys.E)
          {
            switch (e.KeyCode)
            {
              case Keys.W:
                cameraSettingsOffsetPosition.Y += zoomFocusTickSpread;
                txtCameraSettingsOffsetPositionY.Text =
                  cameraSettingsOffsetPosition.Y.ToFloatString();
                break;
              case Keys.A:
                cameraSettingsOffsetPosition.X -= zoomFocusTickSpread;
                txtCameraSettingsOffsetPositionX.Text =
                  cameraSettingsOffsetPosition.X.ToFloatString();
                break;
              case Keys.S:
                cameraSettingsOffsetPosition.Y -= zoomFocusTickSpread;
                txtCameraSettingsOffsetPositionY.Text =
                  cameraSettingsOffsetPosition.Y.ToFloatString();
                break;
              case Keys.D:
                cameraSettingsOffsetPosition.X += zoomFocusTickSpread;
                txtCameraSettingsOffsetPositionX.Text =
                  cameraSettingsOffsetPosition.X.ToFloatString();
                break;
              case Keys.Q:
                // Q adds the step to Z and E subtracts it; in both cases the angles are rebuilt
                // through Euler and then shown again.
                var roundedRotation1 = QuaternionUtilities.EulerAngles(cameraSettingsOffsetRotation);
                roundedRotation1.Z += zoomFocusProximateDelta;
                cameraSettingsOffsetRotation = QuaternionUtilities.Euler(
                  roundedRotation1.X,
                  roundedRotation1.Y,
                  roundedRotation1.Z);
                txtCameraSettingsOffsetRotationX.Text =
                  roundedRotation1.X.ToFloatString();
                txtCameraSettingsOffsetRotationY.Text =
                  roundedRotation1.Y.ToFloatString();
                txtCameraSettingsOffsetRotationZ.Text =
                  roundedRotation1.Z.ToFloatString();
                break;
              case Keys.E:
                var roundedRotation2 = QuaternionUtilities.EulerAngles(cameraSettingsOffsetRotation);
                roundedRotation2.Z -= zoomFocusProximateDelta;
                cameraSettingsOffsetRotation = QuaternionUtilities.Euler(
                  roundedRotation2.X,
                  roundedRotation2.Y,
                  roundedRotation2.Z);
                txtCameraSettingsOffsetRotationX.Text =
                  roundedRotation2.X.ToFloatString();
                txtCameraSettingsOffsetRotationY.Text =
                  roundedRotation2.Y.ToFloatString();
                txtCameraSettingsOffsetRotationZ.Text =
                  roundedRotation2.Z.ToFloatString();
                break;
            }
            btnCameraSettingsOffsetUpdate_Click(null, EventArgs.Empty);
            e.Handled = true;
            e.SuppressKeyPress = true;
          }
          else if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
          {
            // The focused box's angle is stepped in text and then parsed again by the Update
            // handler. The Update handler converts it through a quaternion, so the shown angle may
            // come back normalised.
            e.Handled = false;
            if (!StringUtilities.TryParseFloat(textBox.Text, out var value))
            {
              value = 0f;
            }
            if (e.KeyCode == Keys.Up)
            {
              value += zoomFocusProximateDelta;
            }
            else
            {
              value -= zoomFocusProximateDelta;
            }
            textBox.Text = SingleUtilities.ToFloatString(value);
            btnCameraSettingsOffsetUpdate_Click(null, EventArgs.Empty);
          }
          else if (e.KeyCode == Keys.Return)
          {
            btnCameraSettingsOffsetUpdate_Click(null, EventArgs.Empty);
            e.Handled = true;
            e.SuppressKeyPress = true;
          }
        }
      }
      catch (Exception ex)
      {
        txtCalibrationConsole_AppendExceptionMessage(ex);
      }
    }

    #endregion

    #region UI

    /// <summary>
    /// Flags the camera settings tab when the offset or either filter amount is not neutral. Only
    /// the position filters are checked; the Update handlers always give the rotation filters the
    /// same amounts.
    /// </summary>
    private void btnCameraSettingsTab_Refresh()
    {
      try
      {
        // Vector3 and Quaternion equality compares components exactly, so any tiny residue in the
        // offset keeps the tab flagged.
        if (cameraSettingsOffsetPosition == Vector3.Zero
          && cameraSettingsOffsetRotation == Quaternion.Identity
          && ((AveragePositionFilter)cameraSettingsPositionFilterSet[0]).Amount == 0
          && ((LerpPositionFilter)cameraSettingsPositionFilterSet[1]).Amount == 0.0f)
        {
          btnCameraSettingsTab.Tag = null;
        }
        else
        {
          btnCameraSettingsTab.Tag = true;
        }
        // The repaint lets whatever draws the tab reflect the new Tag.
        btnCameraSettingsTab.Invalidate();
      }
      catch (Exception ex)
      {
        txtCalibrationConsole_AppendExceptionMessage(ex);
      }
    }

    #endregion

    #endregion

    #region Zoom settings

    #region Input

    /// <summary>
    /// Sets the image crop factor, clamped to [0.5, 2] with 1 as the fallback for unparsable text.
    /// For example, "3" is stored as 2 and "0.1" as 0.5.
    /// </summary>
    private void btnDataTransformCropFactor_Click(object sender, EventArgs e)
    {
      try
      {
        if (!StringUtilities.TryParseFloat(txtDataTransformCropFactor.Text, out float cropValue))
        {
          cropValue = 1.0f;
        }
        cropValue = Math.Min(Math.Max(cropValue, 0.5f), 2.0f);
        cropValue = cropValue.Round(6);
        txtDataTransformCropFactor.Text = cropValue.ToFloatString();
        // The form field is set before saving so the logged line and the saved value match.
        imageCropFactor = cropValue;
        appConfig.SetValue(imageCropFactor, new[] { "Streaming", "ZoomSettings", "Image", "CropFactor" });
        appConfig.Save();
        // A crop change can affect the zoom tab marker, so that marker is refreshed after saving.
        btnZoomSettingsTab_Refresh();
        txtCalibrationConsole_AppendText($"Zoom settings Image Crop: {imageCropFactor:F4}");
      }
      catch (Exception ex)
      {
        txtCalibrationConsole_AppendExceptionMessage(ex);
      }
    }

    /// <summary>
    /// Sets the averaging amount, an integer in [0, 100] with 0 for unparsable text, on both the
    /// numeric and the distortion filter chains, which follow the same slot order as the camera
    /// filters.
    /// </summary>
    private void btnZoomSettingsAverageFilterUpdate_Click(object sender, EventArgs e)
    {
      try
      {
        if (!int.TryParse(txtZoomSettingsAverageFilter.Text, out int value))
        {
          value = 0;
        }
        value = Math.Min(Math.Max(value, 0), 100);
        txtZoomSettingsAverageFilter.Text = value.ToString();
        ((AverageNumericFilter)zoomSettingsNumericFilterSet[0]).Amount = value;
        ((AverageDistortionFilter)zoomSettingsDistortionFilterSet[0]).Amount = value;
        appConfig.SetValue(value, new[] { "Streaming", "ZoomSettings", "AverageFilter", "Amount" });
        appConfig.Save();
        btnZoomSettingsTab_Refresh();
        txtCalibrationConsole_AppendText($"Zoom settings Average filter: {value}");
      }
      catch (Exception ex)
      {
        txtCalibrationConsole_AppendExceptionMessage(ex);
      }
    }

    /// <summary>
    /// Sets the interpolation amount, clamped to [0, 1] and passed through Round(6), on slot 1 of
    /// both zoom filter chains. Unparsable text gives 0.
    /// </summary>
    private void btnZoomSettingsLerpFilterUpdate_Click(object sender, EventArgs e)
    {
      try
      {
        if (!StringUtilities.TryParseFloat(txtZoomSettingsLerpFilter.Text, out var value))
        {
          value = 0f;
        }
        value = Math.Min(Math.Max(value, 0F), 1F);
        value = value.Round(6);
        txtZoomSettingsLerpFilter.Text = value.ToFloatString();
        ((LerpNumericFilter)zoomSettingsNumericFilterSet[1]).Amount = value;
        ((LerpDistortionFilter)zoomSettingsDistortionFilterSet[1]).Amount = value;
        // Both chains share one LerpFilter key, so a single value restores both when the
        // configuration is loaded.
        appConfig.SetValue(value, new[] { "Streaming", "ZoomSettings", "LerpFilter", "Amount" });
        appConfig.Save();
        btnZoomSettingsTab_Refresh();
        txtCalibrationConsole_AppendText($"Zoom settings Lerp filter: {value:F4}");
      }
      catch (Exception ex)
      {
        txtCalibrationConsole_AppendExceptionMessage(ex);
      }
    }

    #endregion
    #endregion
  }
}
