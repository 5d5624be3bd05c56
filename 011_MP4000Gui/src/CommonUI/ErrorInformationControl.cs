/*
 * Holds three labelled text boxes for the device serial number, container id and controller serial
 * number, and exposes each box's text as a read-write property. DataEntered judges completeness
 * from the first two only, so the controller serial number may stay blank.
 */
using System.Windows.Forms;

namespace CommonUI
{
    /// <summary>
    /// The operator's entry of the device serial number, container id and controller serial number
    /// for a manual report.
    /// </summary>
    public class ErrorInformationControl : UserControl
    {
        private Label lblDeviceSerialNumber;
        private TextBox txtDeviceSerialNumber;
        private Label lblContainerId;
        private TextBox txtContainerId;
        private Label lblControllerSerialNumber;
        private TextBox txtControllerSerialNumber;

        public ErrorInformationControl()
        {
            InitializeComponent();
        }

        public string DeviceSerialNumber
        {
            get { return txtDeviceSerialNumber.Text; }
            set { txtDeviceSerialNumber.Text = value; }
        }

        public string ContainerId
        {
            get { return txtContainerId.Text; }
            set { txtContainerId.Text = value; }
        }

        public string ControllerSerialNumber
        {
            get { return txtControllerSerialNumber.Text; }
            set { txtControllerSerialNumber.Text = value; }
        }

        /// <summary>
        /// The device serial number and the container id are both filled in.
        /// </summary>
        public bool DataEntered
        {
            // Trim makes whitespace count as empty: a device serial number of "  " has trimmed
            // length 0, so DataEntered is false.
            get { return (DeviceSerialNumber.Trim().Length > 0) && (ContainerId.Trim().Length > 0); }
        }

        /// <summary>
        /// TabIndex 0 to 2 follow the fields from top to bottom, so Tab moves down the form.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblDeviceSerialNumber = new System.Windows.Forms.Label();
            this.txtDeviceSerialNumber = new System.Windows.Forms.TextBox();
            this.lblContainerId = new System.Windows.Forms.Label();
            this.txtContainerId = new System.Windows.Forms.TextBox();
            this.lblControllerSerialNumber = new System.Windows.Forms.Label();
            this.txtControllerSerialNumber = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // lblDeviceSerialNumber
            // 
            this.lblDeviceSerialNumber.Location = new System.Drawing.Point(5, 5);
            this.lblDeviceSerialNumber.Name = "lblDeviceSerialNumber";
            this.lblDeviceSerialNumber.Size = new System.Drawing.Size(230, 20);
            this.lblDeviceSerialNumber.Text = "Device serial number:";
            // 
            // txtDeviceSerialNumber
            // 
            this.txtDeviceSerialNumber.Location = new System.Drawing.Point(5, 25);
            this.txtDeviceSerialNumber.Name = "txtDeviceSerialNumber";
            this.txtDeviceSerialNumber.Size = new System.Drawing.Size(230, 21);
            this.txtDeviceSerialNumber.TabIndex = 0;
            // 
            // lblContainerId
            // 
            this.lblContainerId.Location = new System.Drawing.Point(5, 60);
            this.lblContainerId.Name = "lblContainerId";
            this.lblContainerId.Size = new System.Drawing.Size(230, 20);
            this.lblContainerId.Text = "Container ID:";
            // 
            // txtContainerId
            // 
            this.txtContainerId.Location = new System.Drawing.Point(5, 80);
            this.txtContainerId.Name = "txtContainerId";
            this.txtContainerId.Size = new System.Drawing.Size(230, 21);
            this.txtContainerId.TabIndex = 1;
            // 
            // lblControllerSerialNumber
            // 
            this.lblControllerSerialNumber.Location = new System.Drawing.Point(5, 115);
            this.lblControllerSerialNumber.Name = "lblControllerSerialNumber";
            this.lblControllerSerialNumber.Size = new System.Drawing.Size(230, 20);
            this.lblControllerSerialNumber.Text = "Controller serial number:";
            // 
            // txtControllerSerialNumber
            // 
            this.txtControllerSerialNumber.Location = new System.Drawing.Point(5, 135);
            this.txtControllerSerialNumber.Name = "txtControllerSerialNumber";
            this.txtControllerSerialNumber.Size = new System.Drawing.Size(230, 21);
            this.txtControllerSerialNumber.TabIndex = 2;
            // 
            // ErrorInformationControl
            // 
            this.Controls.Add(this.lblDeviceSerialNumber);
            this.Controls.Add(this.txtDeviceSerialNumber);
            this.Controls.Add(this.lblContainerId);
            this.Controls.Add(this.txtContainerId);
            this.Controls.Add(this.lblControllerSerialNumber);
            this.Controls.Add(this.txtControllerSerialNumber);
            this.Name = "ErrorInformationControl";
            this.Size = new System.Drawing.Size(240, 179);
            this.ResumeLayout(false);
        }
    }
}
