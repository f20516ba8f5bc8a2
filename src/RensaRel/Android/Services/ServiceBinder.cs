/*
 * ServiceBinder wraps a service object in an Android Binder so binding can hand it out.
 * ServiceConnector receives the bind callbacks on the client side, keeps the received binder as
 * RemoteService and tracks isBound.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using System;

namespace RensaRel.Android.Services
{
    public class ServiceBinder<ServiceType> : Binder
    {
        public ServiceType Service;

        public ServiceBinder(ServiceType service)
        {
            Service = service;
        }
    }

    public class ServiceConnector<RemoteType> : Java.Lang.Object, IServiceConnection
    {
        public RemoteType RemoteService;
        public bool isBound;
        private Action OnBoundProcedure;

        public ServiceConnector(Action OnBound)
        {
            this.OnBoundProcedure = OnBound;
        }

        void ServiceConnector_OnBound()
        {
        }

        public void OnServiceConnected(ComponentName name, IBinder service)
        {
            // The cast throws if the binder is not a RemoteType; isBound and the OnBound callback
            // change only for a non-null binder.
            RemoteService = (RemoteType)service;
            if (RemoteService != null)
            {
                isBound = true;
                if (OnBoundProcedure != null)
                {
                    OnBoundProcedure();
                }
            }
        }

        public void OnServiceDisconnected(ComponentName name)
        {
            isBound = false;
        }
    }
}
