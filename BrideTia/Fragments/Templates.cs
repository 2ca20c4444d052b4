/*
 * Shows the templates page, whose single expandable section starts collapsed and is opened or
 * closed by a button.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using Com.Github.Aakira.Expandablelayout;

namespace BrideTia.Fragments
{
    [Activity(Label = "Templates")]
    public class Templates : Android.App.Fragment
    {
        AppCompatActivity activit;
        ExpandableRelativeLayout expandableLayout;
        Button expandableButton1;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_templates, container, false);
            activit = (AppCompatActivity)this.Activity;

            activit.SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // The button and the layout are looked up by id and cast. The layout field must be set
            // before any click reaches the handler.
            expandableButton1 = (Button)view.FindViewById(Resource.Id.expandableButton1);
            expandableLayout = (ExpandableRelativeLayout)view.FindViewById(Resource.Id.expandableLayout1);
            expandableButton1.Click += expandableButton1_click;
            // Collapsing here means the section starts closed each time the view is built,
            // whatever the layout declares.
            expandableLayout.Collapse();

            return view;
        }

        private void expandableButton1_click(object sender, EventArgs e)
        {
            // Toggle flips between expanded and collapsed, so repeated clicks alternate.
            expandableLayout.Toggle();
        }

    }
}
