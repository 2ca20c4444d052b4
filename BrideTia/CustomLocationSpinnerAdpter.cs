/*
 * Adapts a list of ClientLocations records for a spinner, one row per location, each showing its
 * name and id.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using eRecordBusiness.Model;
using Java.Lang;

namespace BrideTia
{
    public class ViewHolderLS : Java.Lang.Object
    {
        public TextView txtLocationNm { get; set; }

        public TextView txtLocationId { get; set; }

    }
    class CustomLocationSpinnerAdpter : BaseAdapter
    {
        private Android.App.Activity activity;
        /// <summary>
        /// Every member reads this list by position, so the list's order is the order the spinner
        /// shows.
        /// </summary>
        public List<ClientLocations> LocationList;

        public CustomLocationSpinnerAdpter(List<ClientLocations> _LocationList, Android.App.Activity _activity)
        {
            activity = _activity;
            LocationList = _LocationList;
        }

        public override int Count
        {
            get
            {
                return LocationList.Count;
            }
        }

        /// <summary>
        /// Returns null for every position, so a selected location is read through GetItemId as its
        /// LocationID.
        /// </summary>
        public override Java.Lang.Object GetItem(int position) { return null; }

        public override long GetItemId(int position) { return LocationList[position].LocationID; }

        /// <summary>
        /// This also serves the drop-down list, since BaseAdapter's drop-down view defaults to
        /// GetView. Both text fields are rewritten because convertView may be recycled.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            //The parent makes it possible to get inflate the view outside the Main View       
            var view = convertView ?? activity.LayoutInflater.Inflate(Resource.Layout.CustLSpinnerList, parent, false);
            var txtLocationName = view.FindViewById<TextView>(Resource.Id.LocationName);
            var txtLocationId = view.FindViewById<TextView>(Resource.Id.LocationId);

            txtLocationName.Text = LocationList[position].Location;
            txtLocationId.Text = LocationList[position].LocationID.ToString();

            return view;
        }

    }
}
