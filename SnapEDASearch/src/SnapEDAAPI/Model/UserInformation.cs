using System;

namespace SnapEDAAPI.Model
{
  /// <summary>
  /// The answer to a sign-in. Status is "logged_in" when it was accepted; else Message says why not.
  /// </summary>
  public class UserInformation
  {
    public string Username { get; set; }
    public string Status { get; set; }
    public string Token { get; set; }
    public DateTime Creation_Date { get; set; }
    public string Message { get; set; }
  }
}
