/*
 * Runs the launcher login screen. It prefills user, password and client from saved settings,
 * validates the three fields, checks connectivity, then authenticates on a background task. On
 * success, AuthenticateUser stores the user's identity in GlobalSession and loads workstation
 * settings from the server. Login then saves or clears the remembered credentials and opens
 * AppoTFolderSettTab. A GuideView walkthrough, chained through OnDismiss, can step across each
 * control, and the shown flag decides whether the login menu item shows a guide or signs in.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using BrideTia.Helpers;
using eRecordBusiness.Model;
using eRecordBusiness.Service;
using Newtonsoft.Json;
using Plugin.Connectivity;
using SmartDevelop.Ir.Eram.ShowCaseViewLib.Configs;
using SmartDevelop.Ir.Eram.ShowCaseViewLib.Listeners;
using System;
using System.Collections.Generic;
using static Android.Views.View;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace BrideTia
{
    [Activity(Label = "Evlerix", MainLauncher = true, Icon = "@drawable/elogo", Theme = "@style/Theme.DesignDemo")]
    public class MainActivity : AppCompatActivity, IGuideListener
    {
        private Android.App.ProgressDialog progress;
        private EditText userName;
        private EditText password;
        private EditText txtClient;
        private Switch saveLogin;
        private Switch SavePassword;
        /// <summary>
        /// Built up by ValidateUser and shown in its dialog when any field is missing.
        /// </summary>
        string _message = string.Empty;
        string _newLine = System.Environment.NewLine;
        private Context ctx;
        private Button login;
        private SmartDevelop.Ir.Eram.ShowCaseViewLib.GuideView mGuideView;
        private SmartDevelop.Ir.Eram.ShowCaseViewLib.GuideView.Builder builder;
        /// <summary>
        /// True while the login menu item should show its guide on the next tap; once false, the
        /// item signs in directly.
        /// </summary>
        private bool shown = true;

        Android.Support.V7.Widget.Toolbar toolbar;
        /// <summary>
        /// Captured in OnCreateOptionsMenu so that OnDismiss can trigger the login menu item. It is
        /// null until the menu has been created.
        /// </summary>
        IMenu optionsMenu;
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            ctx = this;
            SetContentView(Resource.Layout.Login);
            
            toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);

            SupportActionBar.Title = "Evlerix";



            userName = FindViewById<EditText>(Resource.Id.txtUserName);
            password = FindViewById<EditText>(Resource.Id.txtPassword);
            txtClient = FindViewById<EditText>(Resource.Id.txtClient);
            login = FindViewById<Button>(Resource.Id.btnLogin);
            login.Click += login_click;
            saveLogin = FindViewById<Switch>(Resource.Id.swLastLogin);
            SavePassword = FindViewById<Switch>(Resource.Id.swPassword);
            // Restores previously saved values; the switches below are turned on to match whatever
            // was found.
            userName.Text = BrideTia.Helpers.Settings.LastUserSetting;
            password.Text = BrideTia.Helpers.Settings.LastPassSetting;
            txtClient.Text = BrideTia.Helpers.Settings.LastClientSetting;
            

            // Save Login covers the user name and client code together. It is shown on only when
            // both were stored, mirroring how Login saves or clears them as a pair.
            if (!string.IsNullOrEmpty(userName.Text) && !string.IsNullOrEmpty(txtClient.Text))
            {
                saveLogin.Checked = true;
            }
            if (!string.IsNullOrEmpty(password.Text))
            {
                SavePassword.Checked = true;
            }

            BrideTia.Helpers.Settings.DemoUserSetting = "Yes";
            if (BrideTia.Helpers.Settings.DemoUserSetting != "Yes")
            {
                builder = new SmartDevelop.Ir.Eram.ShowCaseViewLib.GuideView.Builder(this)

                    .SetTitle("User Name")
                      .SetContentText("Type your userid here" +
                                      "\n ")
                    .SetTargetView(userName)
                     .SetGravity(SmartDevelop.Ir.Eram.ShowCaseViewLib.Configs.Gravity.Center)
                    .SetDismissType(SmartDevelop.Ir.Eram.ShowCaseViewLib.Configs.DismissType.Outside)
                    .SetGuideListener(this);
                mGuideView = builder.Build();//create GuideView object
                mGuideView.Show();//Show GuideView
            }
            else
            {
                // With shown false, the login menu item goes straight to Login instead of showing
                // a guide.
                shown = false;
            }
        }

        void layout_Click(object sender, EventArgs e)
        {
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.mainmenu, menu);
            optionsMenu = menu;
            return true;
        }
        // Event Listeners
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // While shown is true, the first tap on the login item displays a guide over it and
            // marks the demo setting as seen. Any later tap runs Login, the same path the login
            // button takes.
            int id = item.ItemId;
            if (id == Resource.Id.login)
            {
                if (shown)
                {
                    BrideTia.Helpers.Settings.DemoUserSetting = "Yes";
                    shown = false;
                    View loginItemView = this.FindViewById(Resource.Id.login);
                    new SmartDevelop.Ir.Eram.ShowCaseViewLib.GuideView.Builder(ctx)
                        .SetTitle("Login")
                        .SetContentText("You can login here")
                        .SetTargetView(loginItemView)
                        .SetGravity(SmartDevelop.Ir.Eram.ShowCaseViewLib.Configs.Gravity.Center)
                        .SetDismissType(SmartDevelop.Ir.Eram.ShowCaseViewLib.Configs.DismissType.Outside)
                        .Build()
                        .Show();
                }
                else
                {
                    Login();
                }

                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// The button and the menu item share Login, so validation and authentication behave the
        /// same from either.
        /// </summary>
        private async void login_click(object sender, EventArgs e)
        {
            Login();
        }

        private bool ValidateUser()
        {
            // Worked case: an empty password and client give a count of 2 and a message listing "*
            // Password." and "* Client.". All fields filled gives 0 and no dialog.
            _message = "Please provide required information." + _newLine + _newLine;
            int _count = 0;

            if (string.IsNullOrEmpty(userName.Text))
            {
                _count++;
                _message = _message + "* User." + _newLine;
            }
            if (string.IsNullOrEmpty(password.Text))
            {
                _count++;
                _message = _message + "* Password." + _newLine;
            }
            if (string.IsNullOrEmpty(txtClient.Text))
            {
                _count++;
                // This is the last possible entry, so no newline follows it.
                _message = _message + "* Client.";
            }
            if (_count > 0)
            {
                Android.App.AlertDialog.Builder alertDialog = new Android.App.AlertDialog.Builder(this);
                alertDialog.SetTitle("Info");
                alertDialog.SetMessage(_message);
                alertDialog.SetNeutralButton("Ok", (senderAlert, args) =>
                {
                    alertDialog.Dispose();
                });
                // The dialog does not block. False is returned at once, so Login stops before any
                // network work.
                alertDialog.Show();
                return false;
            }
            else
            {
                return true;
            }
        }

        private async void Login()
        {
            // Login is async void, so each failure has to be handled inside it; the catch below
            // logs the exception instead of letting it escape.
            CustomLog.WriteToFile("Start login");
            try
            {
                if (ValidateUser())
                {
                    // Connectivity is checked before the progress dialog appears, so the offline
                    // alert has no spinner to hide.
                    if (CrossConnectivity.Current.IsConnected)
                    {
                        // The field text is copied into locals on the UI thread, because the
                        // background task below must not touch the views.
                        string UserName = userName.Text;
                        string Password = password.Text;
                        string Client = txtClient.Text;
                        progress = new Android.App.ProgressDialog(this);
                        progress.Indeterminate = true;
                        progress.SetProgressStyle(ProgressDialogStyle.Spinner);
                        progress.SetMessage("Authenticating... ");
                        // Not cancelable, so the user cannot dismiss the spinner and tap login
                        // again while the request runs.
                        progress.SetCancelable(false);
                        progress.Show();
                        // AuthenticateUser, including its settings request, runs on a thread-pool
                        // thread. The await resumes on the UI thread, which the dialogs and switch
                        // reads after it need.
                        var IsAuthenticated = System.Threading.Tasks.Task.Factory.StartNew(() => AuthenticateUser(UserName, Password, Client));
                        await IsAuthenticated;
                        // The task has completed at this point, so reading Result does not block.
                        if (IsAuthenticated.Result)
                        {
                            progress.Hide();
                            // Remembered values are written only after a successful login.
                            // Unchecking a switch clears the stored value rather than leaving an
                            // old one.
                            if (saveLogin.Checked)
                            {
                                BrideTia.Helpers.Settings.LastUserSetting = userName.Text;
                                BrideTia.Helpers.Settings.LastClientSetting = txtClient.Text;
                            }
                            else
                            {
                                BrideTia.Helpers.Settings.LastUserSetting = string.Empty;
                                BrideTia.Helpers.Settings.LastClientSetting = string.Empty;
                            }
                            if (SavePassword.Checked)
                            {
                                BrideTia.Helpers.Settings.LastPassSetting = password.Text;
                            }
                            else
                            {
                                BrideTia.Helpers.Settings.LastPassSetting = string.Empty;
                            }

                            // Set before StartActivity so the next screen can tell it was opened
                            // from login.
                            GlobalSession.ForLanding = "Login";
                            GlobalSession.SaveAppoDtLogin = true;
                            // This activity is not finished, and its Back handler does nothing, so
                            // it stays beneath the next screen.
                            StartActivity(typeof(AppoTFolderSettTab));

                        }
                        else
                        {
                            progress.Hide();
                            Android.App.AlertDialog.Builder alertDialog = new Android.App.AlertDialog.Builder(this);
                            alertDialog.SetTitle("Invalid");
                            alertDialog.SetMessage("UserName, Password or Client Invalid");
                            alertDialog.SetNeutralButton("Ok", (senderAlert, args) =>
                            {
                                alertDialog.Dispose();
                            });
                            alertDialog.Show();
                        }
                    }
                    else
                    {
                        // Shown only when offline; the progress dialog was never opened on this
                        // path.
                        Android.App.AlertDialog.Builder alertDialog = new Android.App.AlertDialog.Builder(this);
                        alertDialog.SetTitle("Internet");
                        alertDialog.SetMessage("Device han no internet connection");
                        alertDialog.SetNeutralButton("Ok", (senderAlert, args) =>
                        {
                            alertDialog.Dispose();
                        });
                        alertDialog.Show();
                       
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions during login are written with the same message to both the Android
                // log and the file log.
                Log.Error("Login", ex.Message);
                CustomLog.WriteToFile("Login Fail Error : " + ex.Message);
            }
        }
        /// <summary>
        /// setting dictation retain time
        /// </summary>
        private void CheckDictationRetainTime()
        {

            // Called from AuthenticateUser on the background thread, right after SetGlobalValues,
            // because the request reads GlobalSession.ClientStaffID. Calling it earlier would send
            // the previous or default staff ID.
            try
            {
                Dictionary<string, string> parameter = new Dictionary<string, string>();
                parameter.Add("ClientStaffID", Convert.ToString(GlobalSession.ClientStaffID));
                parameter.Add("SettingName", Convert.ToString(SettingName.Transcriptionist));
                var response = ServiceEndPoints.EnableGetServiceEndPoint(ServiceEndPoints.EndPointGetQueryString("GetDictationRetainTime", parameter));
                WorkStationSettingValues objWorkStationSettingValues = Newtonsoft.Json.JsonConvert.DeserializeObject<WorkStationSettingValues>(response);
                // A null result leaves every settings value in GlobalSession as it was.
                if (objWorkStationSettingValues != null)
                {
                    // Convert.ToString turns a null setting into an empty string, so a missing
                    // value keeps DictationRetainFor unchanged. Non-numeric text makes
                    // Convert.ToInt32 throw, and the catch below absorbs it.
                    if (!string.IsNullOrEmpty(Convert.ToString(objWorkStationSettingValues.DictationRetainSetting)))
                    {
                        GlobalSession.DictationRetainFor = Convert.ToInt32(objWorkStationSettingValues.DictationRetainSetting);
                    }
                    GlobalSession.DictationLogShowFor = objWorkStationSettingValues.DictationLogSetting;
                    GlobalSession.DictationFileSize = objWorkStationSettingValues.DictationSizeSetting;
                    GlobalSession.DefaultClient = objWorkStationSettingValues.DefaultClient;
                    GlobalSession.DefaultDocument = objWorkStationSettingValues.DefaultDoc;
                    GlobalSession.DefaultLocation = objWorkStationSettingValues.DefaultLoc;
                    if (!string.IsNullOrEmpty(objWorkStationSettingValues.CheckEncryption))
                    {
                        // Convert.ToBoolean accepts "True" or "false" in any letter case. Other
                        // text throws, but the settings above have already been stored by then.
                        GlobalSession.IsEncryptionOn = Convert.ToBoolean(objWorkStationSettingValues.CheckEncryption);
                    }
                }
            }
            catch (Exception ex)
            {
               
                // Errors stop here, so a failed settings request does not make AuthenticateUser
                // return false.
                Log.Error("Getting Global value", ex.Message);
                CustomLog.WriteToFile("Dictator Details error :" + ex.Message);
            }
        }
        /// <summary>
        /// Setting global values
        /// </summary>
        /// <param name="UserName"></param>
        /// <param name="ClientStaffID"></param>
        /// <param name="UserDisplayName"></param>
        private void SetGlobalValues(string UserName, int ClientStaffID, string UserDisplayName)
        {
            GlobalSession.DecryptionKey = UserName;  //set decryption key as userid for checking

            // These values identify the user for later requests, and CheckDictationRetainTime,
            // which runs next, needs ClientStaffID.
            GlobalSession.UserName = UserName;
            GlobalSession.UserDisplayName = UserDisplayName;
            GlobalSession.ClientStaffID = ClientStaffID;
        }
        /// <summary>
        /// authenticate userid,password,client id from api
        /// </summary>
        /// <param name="UserName"></param>
        /// <param name="Password"></param>
        /// <param name="ClientCode"></param>
        /// <returns></returns>
        private bool AuthenticateUser(string UserName, string Password, string ClientCode)
        {
            // Expects the login response as "staffId,displayName". For "42,Name" the split gives
            // two parts and 42 is above 0, so the staff ID becomes 42 and the display name "Name".
            // A response of "0,x", or one with no comma or extra commas, returns false.
            try
            {
                clsLoginUserRequest objLoginRequest = new clsLoginUserRequest();
                objLoginRequest.UserName = UserName;
                objLoginRequest.Password = Password;
                objLoginRequest.EspidiCode = ClientCode;
                var response = ServiceEndPoints.CheckLogin(objLoginRequest);
                string[] result = response.Split(',');
                if (result.Length == 2)
                {
                    if (Convert.ToInt32(result[0]) > 0)
                    {
                        SetGlobalValues(UserName, Convert.ToInt32(result[0]), Convert.ToString(result[1]));
                        CheckDictationRetainTime();
                        // Stored only after the staff ID check has passed and the settings have
                        // been requested.
                        GlobalSession.Password = Password;
                        return true;

                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }

            }
            catch (Exception ex)
            {
                // A non-numeric first field or a null response throws and lands here, so the login
                // is treated as rejected.
                Log.Error("Login Finish", ex.Message);
                CustomLog.WriteToFile("Authenticate user error :" + ex.Message);
                return false;
            }

        }

        /// <summary>
        /// Not calling the base method keeps Back from closing this screen.
        /// </summary>
        public override void OnBackPressed()
        {
            //DO NOT DO ANYTHING BECAUSE THIS IS THE LANDING PAGE
        }

        //tutrial
        public void OnDismiss(View view)
        {

            // Each dismissed guide retargets the shared builder at the next control, in the order
            // user name, password, client, Save Login, Save Password and login button. The Build
            // and Show after the switch then display it.
            switch (view.Id)
            {
                case Resource.Id.txtUserName:
                    builder.SetTargetView(password).Build();
                    builder.SetTitle("Password");
                    builder.SetContentText("Type your password here");
                    builder.SetGravity(SmartDevelop.Ir.Eram.ShowCaseViewLib.Configs.Gravity.Center);
                    break;
                case Resource.Id.txtPassword:
                    builder.SetTargetView(txtClient).Build();
                    builder.SetTitle("Client Code");
                    builder.SetContentText("Type your client code here");
                    builder.SetGravity(SmartDevelop.Ir.Eram.ShowCaseViewLib.Configs.Gravity.Center);
                    break;
                case Resource.Id.txtClient:
                    builder.SetTargetView(saveLogin).Build();
                    builder.SetTitle("Save Login");
                    builder.SetContentText("By on you can save \n your user name and \n client code");
                    builder.SetGravity(SmartDevelop.Ir.Eram.ShowCaseViewLib.Configs.Gravity.Center);
                    break;
                case Resource.Id.swLastLogin:
                    builder.SetTargetView(SavePassword).Build();
                    builder.SetTitle("Save Password");
                    builder.SetContentText("By on you can save \n your password");
                    builder.SetGravity(SmartDevelop.Ir.Eram.ShowCaseViewLib.Configs.Gravity.Center);
                    break;
                case Resource.Id.swPassword:
                    builder.SetTargetView(login).Build();
                    builder.SetTitle("Login");
                    builder.SetContentText("You can login here");
                    builder.SetGravity(SmartDevelop.Ir.Eram.ShowCaseViewLib.Configs.Gravity.Center);
                    break;
                case Resource.Id.btnLogin:
                    // Hands the walkthrough to OnOptionsItemSelected as if the login item were
                    // tapped. That either shows the menu-item guide or, when shown is false,
                    // starts Login.
                    optionsMenu.PerformIdentifierAction(Resource.Id.login, 0);
                    return;
                // Ends the chain without showing another guide.
                case Resource.Id.login:
                    return;
                default:
                    // Any other view falls through, and the builder is shown again with its
                    // current target.
                    break;

            }
            mGuideView = builder.Build();
            mGuideView.Show();
        }


    }



}
