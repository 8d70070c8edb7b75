/*
 * Shows a date picker and a time picker in an untitled dialog, seeded from the dateTime property
 * when the caller set it before showing. Ok combines both pickers into one DateTime with seconds
 * at zero, passes it to okDateTimePickerPressed subscribers, and dismisses; Cancel only dismisses.
 */
using System;

using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Widget;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V4.View;
using Android.Support.V4.Graphics.Drawable;
using Android.Util;
using Android.Views;
using Android.Widget;

using Java.Lang;
using Android.Graphics.Drawables;
using Android.Graphics;

using Android.Gms.Common;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;

using ChartDll.stlx.com.chart;
using ChartDll.stlx.com.geo;
using ChartDll.stlx.com.place;
using ChartDll.stlx.com.utils;
using ChartDll.stlx.com.@event;
using ChartDll.Mobile;

using AisParserDLL;
using AisTransponderModule;
using AisDataTypes;

using SQLite;

using Teldanor.Mobile;

namespace Teldanor.MobileNav
{
    public class CustomDateTimePickerDialog : Android.Support.V4.App.DialogFragment
    {
        Button btnDateTimePickerOk;
        Button btnDateTimePickerCancel;        
		DatePicker dtpDate;
        TimePicker tmpTime;

        /// <summary>
        /// Raised once per Ok press, with this dialog as sender and the picked value in
        /// DialogDateTimePickerArgs.dateTime.
        /// </summary>
        public event OkDateTimePickerPressed okDateTimePickerPressed;

        /// <summary>
        /// Left unset it holds DateTime.MinValue, the struct's default, which OnCreateView takes to
        /// mean no value was given.
        /// </summary>
        public DateTime dateTime
        {
            get;
            set;
        }

        /// <summary>
        /// Hiding the title must be requested before the dialog's content is set, so it comes first
        /// here.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);

            var view = inflater.Inflate(Resource.Layout.DateTimePickerDlg, container, true);
            btnDateTimePickerOk = view.FindViewById<Button>(Resource.Id.btnDateTimePickerOk);
            btnDateTimePickerCancel = view.FindViewById<Button>(Resource.Id.btnDateTimePickerCancel);
			dtpDate = view.FindViewById<DatePicker>(Resource.Id.dtpDateRoute);
            tmpTime = view.FindViewById<TimePicker>(Resource.Id.tmpTime);

            if (dateTime != DateTime.MinValue)
            {
                // Seeds both pickers from the dateTime property; one the caller did not set
                // starts them at today.
                dtpDate.DateTime = dateTime;
                tmpTime.CurrentHour = new Java.Lang.Integer(dateTime.Hour);
                tmpTime.CurrentMinute = new Java.Lang.Integer(dateTime.Minute);
            }
            else
            {
                dtpDate.DateTime = DateTime.Today;
                // DateTime.Today carries no time of day, so the time picker starts at 00:00.
                tmpTime.CurrentHour = new Java.Lang.Integer(System.DateTime.Today.Hour);
                tmpTime.CurrentMinute = new Java.Lang.Integer(System.DateTime.Today.Minute);
            }

            btnDateTimePickerCancel.Click += btnDateTimePickerCancel_Click;
            btnDateTimePickerOk.Click += btnDateTimePickerOk_Click;

            return view;
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            outState.PutString("dateTime", dateTime.ToString());
            base.OnSaveInstanceState(outState);
        }

        void btnDateTimePickerOk_Click(object sender, EventArgs e)
        {
			// DatePicker.Month counts from zero, hence the +1: picking March reads 2 and builds
			// month 3.
			DateTime tdtDateTime = new DateTime (dtpDate.Year, dtpDate.Month + 1, dtpDate.DayOfMonth,
				Convert.ToInt32 (tmpTime.CurrentHour), Convert.ToInt32 (tmpTime.CurrentMinute), 00);
			// With no subscriber the chosen value is dropped and the dialog still closes.
			if (okDateTimePickerPressed != null) {
				okDateTimePickerPressed(this, new DialogDateTimePickerArgs { dateTime = tdtDateTime });
			}
            Dismiss();
        }

        void btnDateTimePickerCancel_Click(object sender, EventArgs e)
        {
            Dismiss();
        }
    }
}
