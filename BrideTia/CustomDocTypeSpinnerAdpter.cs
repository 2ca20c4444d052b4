/*
 * Adapts a list of ClientDocumentsType records for a spinner, one row per document type, each
 * showing its name and id.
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
    public class ViewHolderDs : Java.Lang.Object
    {
        public TextView txtDocTypeNm { get; set; }

        public TextView txtDocTypeId { get; set; }

    }

    class CustomDocTypeSpinnerAdpter : BaseAdapter
    {
        private Android.App.Activity activity;
        /// <summary>
        /// Every member reads this list by position, so its order is the order the spinner shows.
        /// </summary>
        public List<ClientDocumentsType> DocTypeList;

        public CustomDocTypeSpinnerAdpter(List<ClientDocumentsType> _DocTypeList, Android.App.Activity _activity)
        {
            activity = _activity;
            DocTypeList = _DocTypeList;
        }

        public override int Count
        {
            get
            {
                return DocTypeList.Count;
            }
        }

        /// <summary>
        /// GetItem returns null, so a selection is read through GetItemId, which gives the
        /// DocumentTypeID.
        /// </summary>
        public override Java.Lang.Object GetItem(int position) { return null; }

        public override long GetItemId(int position) { return DocTypeList[position].DocumentTypeID; }

        /// <summary>
        /// Only GetView is overridden. BaseAdapter's drop-down view falls back to it, so the closed
        /// spinner and its open list use the same row layout.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {

            //The parent makes it possible to get inflate the view outside the Main View       
            var view = convertView ?? activity.LayoutInflater.Inflate(Resource.Layout.CustDSpinnerList, parent, false);
            var txtDocTypeName = view.FindViewById<TextView>(Resource.Id.DocTypeName);
            var txtDocTypeId = view.FindViewById<TextView>(Resource.Id.DocTypeId);

            txtDocTypeName.Text = DocTypeList[position].DocumentType;
            txtDocTypeId.Text = DocTypeList[position].DocumentTypeID.ToString();

            return view;
        }

    }
}
