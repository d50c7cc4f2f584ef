/*
 * Lets the user pick a session time with a 24-hour picker whose minute wheel steps by five.
 * OnCreate sets up the wheel's steps, then starts it at the planned time, or at the current time,
 * rounded to five minutes. Each change is turned back into a DateTime on today's date and passed
 * to the view model. If the minute wheel cannot be found or set up, the picker keeps plain
 * minutes, and TimePickerIntervalInvalid switches both directions of the conversion. The activity
 * also registers as host for the sign-in dialog and shows a progress dialog while the view model
 * is busy.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Zenvinex.Mobile.Fusion.Android.Views.Dialogs;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments;
using Zenvinex.Mobile.Fusion.Core.ViewModels;

using Zenvinex.Mobile.Fusion.Core.ViewModels.Coaching.CoachingInstance.SessionPlanning;

using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.ViewModels;

namespace Zenvinex.Mobile.Fusion.Android.Views.Coaching.SessionPlaning
{
  [Activity(NoHistory = true, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
  public class SessionDateTimePickerView : BaseActivity, IFragmentHost, TimePicker.IOnTimeChangedListener
  {
    GenericProgressDialog _assessmentProcessingDialog;
    public TextView _bigTimeView;
    private SessionDateTimePickerViewModel ParentViewModel => (SessionDateTimePickerViewModel)ViewModel;

    /// <summary>
    /// The minute step: 60 divides into 12 slots of 5.
    /// </summary>
    public int TimePickerInterval { get { return 5; } }
    public bool TimePickerIntervalInvalid { get; set; }

    protected override void OnCreate(Bundle savedInstanceState)
    {
      base.OnCreate(savedInstanceState);

      RequestedOrientation = global::Android.Content.PM.ScreenOrientation.Landscape;
      SetContentView(Resource.Layout.SessionDateTimePickerView);

      _bigTimeView = FindViewById<TextView>(Resource.Id.time_display);

      var timePicker = FindViewById<TimePicker>(Resource.Id.timePicker);
      timePicker.SetIs24HourView(true);

      timePicker.SetOnTimeChangedListener(this);

      // Must run before the start time is set, since it decides whether Minute holds a slot index
      // or a real minute.
      setTimePickerInterval(timePicker);

      if (ParentViewModel.IsPlannedDate)
      {
        timePicker.Hour = ParentViewModel.OriginalPlannedDate.Value.Hour;

        // Rounds to the nearest 5 minutes: 7 becomes 5 and 8 becomes 10. 58 rounds to a full hour,
        // so Minutes is 0 and the hour moves on by one.
        var roundedTime = RoundToNearestMinutes(new TimeSpan(0, 0, ParentViewModel.OriginalPlannedDate.Value.Minute, 0), TimePickerInterval);
        // Adds the hour carried by rounding and wraps past midnight, so 23:58 becomes hour 0.
        timePicker.Hour = (timePicker.Hour + roundedTime.Hours) % 24;

        // With the stepped wheel, Minute is a slot index: 35 minutes gives slot 7.
        int minuteIndex = roundedTime.Minutes / TimePickerInterval;

        timePicker.Minute = TimePickerIntervalInvalid ? roundedTime.Minutes : minuteIndex;
      }
      else
      {
        timePicker.Hour = DateTime.Now.Hour;

        var roundedTime = RoundToNearestMinutes(new TimeSpan(0, 0, DateTime.Now.Minute, 0), TimePickerInterval);
        timePicker.Hour = (timePicker.Hour + roundedTime.Hours) % 24;

        int minuteIndex = roundedTime.Minutes / TimePickerInterval;

        timePicker.Minute = TimePickerIntervalInvalid ? roundedTime.Minutes : minuteIndex;
      }

      RegisterForDetailsRequest();
      BindProgressDialog();
    }

    /// <summary>
    /// Adds half the step, then truncates down to a multiple of the step. With 5, half is 2 by
    /// integer division: 12 gives 14 and then 10, while 13 gives 15. A negative input subtracts the
    /// half instead, and C#'s remainder keeps the sign, so -7 gives -9 and then -5. Seconds are
    /// dropped by the cast to int.
    /// </summary>
    public static TimeSpan RoundToNearestMinutes(TimeSpan input, int minutes)
    {
      var halfRange = new TimeSpan(0, minutes / 2, 0);
      if (input.Ticks < 0)
      {
        halfRange = halfRange.Negate();
      }

      var totalMinutes = (int)(input + halfRange).TotalMinutes;

      return new TimeSpan(0, totalMinutes - totalMinutes % minutes, 0);
    }

    private void setTimePickerInterval(TimePicker timePicker)
    {
      try
      {
        // Reaches the platform's own minute wheel by its system id. A missing view, or a view of
        // another type, throws inside this block and is caught below.
        NumberPicker minutePicker = (NumberPicker)timePicker.FindViewById(Resources.GetIdentifier("minute", "id", "android"));
        minutePicker.MinValue = 0;
        minutePicker.MaxValue = (60 / TimePickerInterval) - 1;
        List<string> displayedValues = new List<string>();
        // The labels run 00, 05, 10 and on to 55, one per slot, matching MaxValue 11.
        for (int i = 0; i < 60; i += TimePickerInterval)
        {
          if (i == 0)
          {
            displayedValues.Add("00");
          }
          else if (i == 5)
          {
            displayedValues.Add("05");
          }
          else
          {
            displayedValues.Add("" + i);
          }
        }
        minutePicker.SetDisplayedValues(displayedValues.ToArray());
      }
      catch (System.Exception)
      {
        // From here on, Minute is treated as real minutes in both OnCreate and OnTimeChanged.
        TimePickerIntervalInvalid = true;
      }
    }

    public void OnTimeChanged(TimePicker timePicker, int hourOfDay, int minuteOfTime)
    {
      DateTime pickerTime;

      if (TimePickerIntervalInvalid)
      {
        pickerTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, hourOfDay, minuteOfTime, 0);
      }
      else
      {
        int hour = hourOfDay;
        // Converts the slot index back to minutes, so slot 7 gives 35.
        int minute = minuteOfTime * TimePickerInterval;

        // Today's date is used rather than the planned date's day, so the view model receives the
        // chosen time on today.
        pickerTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, hour, minute, 0);
      }

      // HH gives 24-hour hours and tt adds the AM or PM designator, for example 14:35 PM.
      _bigTimeView.Text = pickerTime.ToString("HH:mm tt");

      ParentViewModel.OnTimeChange(pickerTime);
    }

    private void RegisterForDetailsRequest()
    {
      MvvmCross.Mvx.IoCProvider.Resolve<ICustomPresenter>().Register(typeof(ReauthenticateViewModel), this);
    }

    public bool Show(MvxViewModelRequest request)
    {
      var viewModelInstance = (request as MvvmCross.ViewModels.MvxViewModelInstanceRequest)
        .ViewModelInstance;

      if (request.ViewModelType == typeof(ReauthenticateViewModel))
      {
        var dlgFragment = new ReauthenticateFragment();
        var viewModel = (ReauthenticateViewModel)viewModelInstance;
        dlgFragment.ViewModel = viewModel;
        dlgFragment.Cancelable = false;
        dlgFragment.Show(SupportFragmentManager, null);

        dlgFragment.SetParentViewModel((ReauthenticateViewModel)viewModelInstance);

        return true;
      }

      // Only the sign-in dialog is handled here; any other request is declined.
      return false;
    }

    private void BindProgressDialog()
    {
      var set = this.CreateBindingSet<SessionDateTimePickerView, SessionDateTimePickerViewModel>();
      _assessmentProcessingDialog = new GenericProgressDialog(this, "Updating date , one moment...");
      set.Bind(_assessmentProcessingDialog).For(d => d.Visible).To(vm => vm.IsBusy);

      set.Apply();
    }
  }
}
