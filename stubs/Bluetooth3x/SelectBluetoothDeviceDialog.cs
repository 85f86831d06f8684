// Stands in for the 32feet.NET 3.x InTheHand.Windows.Forms.SelectBluetoothDeviceDialog, which no
// registry serves: a WinForms list of the devices that InTheHand.Net.Bluetooth 4.2.5 discovers.
extern alias InTheHand4;

namespace InTheHand.Windows.Forms
{
    using System;
    using System.Windows.Forms;
    using InTheHand.Net.Sockets;
    using V4 = InTheHand4::InTheHand.Net;

    /// <summary>
    /// Lets the user pick a Bluetooth device; with ForceAuthentication a device not yet paired is
    /// paired before the dialog returns OK.
    /// </summary>
    public class SelectBluetoothDeviceDialog : CommonDialog
    {
        public bool ForceAuthentication { get; set; }

        public BluetoothDeviceInfo SelectedDevice { get; private set; }

        public override void Reset()
        {
            SelectedDevice = null;
        }

        protected override bool RunDialog(IntPtr hwndOwner)
        {
            BluetoothDeviceInfo[] devices;
            using (var client = new BluetoothClient())
            {
                devices = client.DiscoverDevices(255);
            }

            using (var form = new Form { Text = "Select Bluetooth Device", Width = 360, Height = 320, StartPosition = FormStartPosition.CenterParent })
            {
                var list = new ListBox { Dock = DockStyle.Fill, DisplayMember = nameof(BluetoothDeviceInfo.DeviceName) };
                list.Items.AddRange(devices);
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
                form.Controls.Add(list);
                form.Controls.Add(ok);
                form.Controls.Add(cancel);
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                if (form.ShowDialog(NativeWindow.FromHandle(hwndOwner)) != DialogResult.OK || list.SelectedItem == null)
                {
                    return false;
                }

                SelectedDevice = (BluetoothDeviceInfo)list.SelectedItem;
            }

            if (ForceAuthentication && !SelectedDevice.Authenticated)
            {
                return V4.Bluetooth.BluetoothSecurity.PairRequest(SelectedDevice.DeviceAddress, null, null);
            }

            return true;
        }
    }
}
