/*
 * Sign-in dialog: the button sends the two text boxes to RESTfulAPICalls.Login. Only a "logged_in"
 * answer is kept in User and sets DialogResult to OK, which closes the dialog when it is shown
 * modally; any other answer or failure leaves it open with the reason in red.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using SnapEDAAPI;
using SnapEDAAPI.Model;

namespace SnapEDASearch
{
  /// <summary>
  /// The sign-in dialog. User holds the accepted sign-in, and stays null when there is none.
  /// </summary>
  public class SnapEDALoginForm : Form
  {
    public UserInformation User { get; private set; }

    private Label UserNameLabel;
    private TextBox UserNameTextBox;
    private Label PasswordLabel;
    private TextBox PasswordTextBox;
    private Button LoginButton;
    private Label MessageLabel;

    public SnapEDALoginForm()
    {
      InitializeComponent();
    }

    private async void LoginButton_Click(object sender, EventArgs e)
    {
      // Disabled while the request runs, so Enter or a second click cannot send another sign-in;
      // finally re-enables it on every path.
      LoginButton.Enabled = false;
      try
      {
        UserInformation user = await RESTfulAPICalls.Login(UserNameTextBox.Text, PasswordTextBox.Text);

        if (user?.Status == "logged_in")
        {
          User = user;
          DialogResult = DialogResult.OK;
        }
        else
        {
          MessageLabel.Text = user?.Message;
        }
      }
      catch (Exception exception)
      {
        MessageLabel.Text = exception.Message;
      }
      finally
      {
        LoginButton.Enabled = true;
      }
    }

    private void InitializeComponent()
    {
      UserNameLabel = new Label();
      UserNameTextBox = new TextBox();
      PasswordLabel = new Label();
      PasswordTextBox = new TextBox();
      LoginButton = new Button();
      MessageLabel = new Label();
      SuspendLayout();

      UserNameLabel.Location = new Point(20, 20);
      UserNameLabel.Name = "UserNameLabel";
      UserNameLabel.Size = new Size(280, 18);
      UserNameLabel.Text = "User name";

      UserNameTextBox.Location = new Point(20, 40);
      UserNameTextBox.Name = "UserNameTextBox";
      UserNameTextBox.Size = new Size(280, 22);
      UserNameTextBox.TabIndex = 0;

      PasswordLabel.Location = new Point(20, 72);
      PasswordLabel.Name = "PasswordLabel";
      PasswordLabel.Size = new Size(280, 18);
      PasswordLabel.Text = "Password";

      PasswordTextBox.Location = new Point(20, 92);
      PasswordTextBox.Name = "PasswordTextBox";
      PasswordTextBox.Size = new Size(280, 22);
      PasswordTextBox.TabIndex = 1;
      PasswordTextBox.UseSystemPasswordChar = true;

      LoginButton.Location = new Point(200, 128);
      LoginButton.Name = "LoginButton";
      LoginButton.Size = new Size(100, 28);
      LoginButton.TabIndex = 2;
      LoginButton.Text = "Log In";
      LoginButton.Click += new EventHandler(LoginButton_Click);

      MessageLabel.ForeColor = Color.FromArgb(192, 0, 0);
      MessageLabel.Location = new Point(20, 166);
      MessageLabel.Name = "MessageLabel";
      MessageLabel.Size = new Size(280, 36);

      AcceptButton = LoginButton;
      ClientSize = new Size(320, 210);
      Controls.Add(UserNameLabel);
      Controls.Add(UserNameTextBox);
      Controls.Add(PasswordLabel);
      Controls.Add(PasswordTextBox);
      Controls.Add(LoginButton);
      Controls.Add(MessageLabel);
      FormBorderStyle = FormBorderStyle.FixedDialog;
      MaximizeBox = false;
      MinimizeBox = false;
      Name = "SnapEDALoginForm";
      StartPosition = FormStartPosition.CenterParent;
      Text = "Log In to SnapEDA";
      ResumeLayout(false);
    }
  }
}
