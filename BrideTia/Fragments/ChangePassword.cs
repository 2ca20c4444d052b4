/*
 * Lets a signed-in user change their password from a fragment screen. OnCreateView inflates the
 * layout and wires three handlers: typing the current password switches an icon between accept and
 * cross by comparing it with GlobalSession.Password, typing a new password maps a
 * PasswordStrengthChecker score onto a progress bar and label, and the button runs the checks.
 * Only when all checks pass does PassworddChange send the new password to ServiceEndPoints. On a
 * success reply it shows a dialog whose Ok button resets the session and starts MainActivity.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Support.V7.App;
using Android.Widget;
using Android.Graphics;
using Java.Lang;
using Plugin.Settings;
using BrideTia.Helpers;
using Android.Net;
using eRecordBusiness.Service;
using eRecordBusiness.Model;
using System.Text.RegularExpressions;
using AlertDialog = Android.App.AlertDialog;

namespace BrideTia.Fragments
{
    [Activity(Label = "ChangePassword")]
    public class ChangePassword : Fragment
    {
        private Button btnChangePass;
        private EditText txtNewPassword; private EditText txtConfirmPassword;
        private EditText txtCurrentPassword;
        private TextView lblProgressStatus;
        private AppCompatActivity activit;
        private ImageView imgaccept;
        private ProgressBar pbStrength;
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);


        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.PasswordChange, container, false);
            GlobalSession.pageName = "ChangePassword";
            // The cast throws InvalidCastException if the hosting activity is not an
            // AppCompatActivity, which the support action bar call below needs.
            activit = (AppCompatActivity)Activity;
            activit.SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            pbStrength = view.FindViewById<ProgressBar>(Resource.Id.ProgressBar1);
            // The bar starts empty and stays so until the first keystroke in the new-password
            // field raises a score.
            pbStrength.SetProgress(0, true);
            imgaccept = view.FindViewById<ImageView>(Resource.Id.imgAccept);
            lblProgressStatus = view.FindViewById<TextView>(Resource.Id.progressStatus);
            btnChangePass = view.FindViewById<Button>(Resource.Id.btnChangePass);
            txtCurrentPassword = view.FindViewById<EditText>(Resource.Id.txtCurrentPassord);
            txtCurrentPassword.TextChanged += txtCurrentPassword_TextChanged;
            txtNewPassword = view.FindViewById<EditText>(Resource.Id.txtPassword);
            txtNewPassword.TextChanged += txtNewPassword_TextChanged;
            txtConfirmPassword = view.FindViewById<EditText>(Resource.Id.txtConfirmPassword);
            btnChangePass.Click += btnChangePass_Click;
            return view;
        }
        /// <summary>
        /// Re-scores on every keystroke. The five ranges (up to 28, 29 to 58, 59 to 78, 79 to 89,
        /// 90 and up) cover every integer without overlap, so exactly one branch sets the bar. A
        /// score of 60 matches only the third branch, giving progress 50 and "Strength : Ok".
        /// </summary>
        private void txtNewPassword_TextChanged(object sender, TextChangedEventArgs e)
        {
            string password = txtNewPassword.Text;
            int passwordScore = 0;
            PasswordStrengthChecker checker = new PasswordStrengthChecker();
            passwordScore = checker.GeneratePasswordScore(password);
            if (passwordScore <= 28)
            {
                this.pbStrength.SetProgress(0, true);
                lblProgressStatus.Text = "Strength : Unacceptable";
            }
            if (passwordScore >= 29 && passwordScore <= 58)
            {
                this.pbStrength.SetProgress(25, true);
                lblProgressStatus.Text = "Strength : Weak";
            }
            if (passwordScore > 58 && passwordScore <= 78)
            {
                this.pbStrength.SetProgress(50, true);
                lblProgressStatus.Text = "Strength : Ok";
            }
            if (passwordScore > 78 && passwordScore <= 89)
            {
                this.pbStrength.SetProgress(75, true);
                lblProgressStatus.Text = "Strength : Strong";
            }
            if (passwordScore >= 90)
            {
                this.pbStrength.SetProgress(100, true);
                lblProgressStatus.Text = "Strength :Secure";
            }

        }
        private void txtCurrentPassword_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Runs on every keystroke and uses exact, case-sensitive equality, so the icon shows
            // accept only while the typed text matches the stored session password character for
            // character.
            if (txtCurrentPassword.Text.Equals(GlobalSession.Password))
            {
                imgaccept.SetBackgroundResource(Resource.Drawable.accept_small);
            }
            else
            {
                imgaccept.SetBackgroundResource(Resource.Drawable.cross_small);
            }
        }
        /// <summary>
        /// The checks run in a fixed order: current password, then new matching confirm, then
        /// complexity. Only the first failure's message is shown, and the service is called only
        /// when all three pass.
        /// </summary>
        private void btnChangePass_Click(object sender, EventArgs e)
        {
            AlertDialog.Builder alertDialog = new AlertDialog.Builder(Activity);
            alertDialog.SetTitle("Info");
            if (txtCurrentPassword.Text.Equals(GlobalSession.Password))
            {
                if (txtNewPassword.Text == txtConfirmPassword.Text)
                {
                    Regex containsNumeber = new Regex(("[0-9]"));
                    Regex containsSplChr = new Regex(("[@_!#$%^&*()<>?/\\|}{~:]"));
                    // The digit and special-character tests look at the untrimmed text, but the
                    // length test trims first. For example, "abc12@" passes with a digit, "@" and
                    // length 6, while "ab1@" fails on length 4.
                    if (containsNumeber.IsMatch(txtNewPassword.Text) == true && containsSplChr.IsMatch(txtNewPassword.Text) == true && txtNewPassword.Text.Trim().Length > 5)
                    {
                        // The confirm text is sent, which is equal to the new text here because of
                        // the match check above.
                        PassworddChange(GlobalSession.ClientStaffID, txtConfirmPassword.Text);
                    }
                    else
                    {
                        alertDialog.SetMessage("Password does not meet complexity critera.");
                        alertDialog.SetNeutralButton("Ok", delegate
                        {
                            alertDialog.Dispose();
                        });
                        alertDialog.Show();
                    }
                                  
                }
                else
                {
                    alertDialog.SetMessage("New and confirmPassword does not match");
                    alertDialog.SetNeutralButton("Ok", delegate
                    {
                        alertDialog.Dispose();
                    });
                    alertDialog.Show();
                }
            }
            else
            {
                alertDialog.SetMessage("Current password is incorrect");
                alertDialog.SetNeutralButton("Ok", delegate
                {
                    alertDialog.Dispose();
                });
                alertDialog.Show();
            }

        }
        public void PassworddChange(int csId, string password)
        {
            AlertDialog.Builder alertDialog = new AlertDialog.Builder(Activity);
            UserPassword userPassword = new UserPassword();
            userPassword.ClientStassid = csId;
            userPassword.Password = password;
            // The reply is split on commas, and a null reply becomes an empty string, giving one
            // part, which fails the two-part test. Success needs exactly two parts with a first
            // part above zero: "1,ok" succeeds, while "0,ok" or "1" shows the failure dialog.
            string[] result = (ServiceEndPoints.PasswordChange(userPassword) ?? string.Empty).Split(new[] { ',' });
            if (result.Length == 2 && Convert.ToInt32(result[0]) > 0)
            {
                alertDialog.SetTitle("Success");
                alertDialog.SetMessage("Password changed. Please login with new password.");
                // Logging out happens inside the Ok handler, so the session is reset only after
                // the user acknowledges the success message.
                alertDialog.SetNeutralButton("Ok", delegate
                {
                    alertDialog.Dispose();
                    LogOut();
                });
                alertDialog.Show();
            }
            else
            {
                alertDialog.SetTitle("Fail");
                alertDialog.SetMessage("Password not changed");
                alertDialog.SetNeutralButton("Ok", delegate
                {
                    alertDialog.Dispose();
                });
                alertDialog.Show();

            }
        }
        /// <summary>
        /// Resets the session values first and only then starts MainActivity, so the old
        /// credentials are cleared before the next screen opens.
        /// </summary>
        private void LogOut()
        {
            GlobalSession.ResetSessionValues();
            var intent = new Intent(Activity, typeof(MainActivity));
            StartActivity(intent);
        }
    }
}
