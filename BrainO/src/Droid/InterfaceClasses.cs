/*
 * Adapts a Play services result callback to a .NET delegate: OnResult forwards the result to
 * OnResultAction if one is set, otherwise it does nothing.
 */
using System;
using Android.Gms.Common.Apis;
using BrainO.Droid;
using Java.Lang;

namespace BrainO.Droid
{
    public class InterfaceClasses
    {
    }

    public class ResultCallback : Java.Lang.Object, IResultCallback
    {
        public Action<Java.Lang.Object> OnResultAction;
        public void OnResult(Java.Lang.Object result)
        {
            OnResultAction?.Invoke(result);
        }
    }

}
