using System;
using System.Configuration.Assemblies;
using System.Web;
using System.Threading;
using System.Data;
using System.Collections.Specialized;
using System.Security.Principal;
using Zenvatec.Data;
using Zenvatec.Security;
using Zenvatec.Presentation;

namespace Zenvatec
{
	/// <summary>
	/// Provides managed access to the current application context.
	/// </summary>
	public static class ApplicationContext
	{
		#region Member Variables

		/// <summary>
		/// Key shared by the thread data slot and the HttpContext.Items entry, so both storage
		/// paths find the same local context.
		/// </summary>
		private const string localContextName = "Application.LocalContext";
		private const string currentRealmName = "Application.CurrentRealm";
		private const string currentUserName = "Application.CurrentUser";
		private static Realm currentRealm = null;
		private static SystemUser currentUser = null;
		public static EventHandler<PresentationRequestedEventArgs> PresentationRequested = null;

		#endregion

		#region Constructor(s)

		/// <summary>
		/// Initializes the presentation context of the application.
		/// </summary>
		static ApplicationContext()
		{
			PresentationContext = new PresentationContext();
		}

		#endregion

		#region Property Definitions

		/// <summary>
		/// Represents a collection of local variables for the current context.
		/// </summary>
		public static HybridDictionary LocalContext
		{
			// Created lazily on first read and stored at once, so later reads in the same thread
			// or request return the same dictionary.
			get
			{
				HybridDictionary localContext = GetLocalContext();

				if( localContext == null )
				{
					localContext = new HybridDictionary();
					SetLocalContext( localContext );
				}

				return localContext;
			}
		}

		/// <summary>
		/// Retrieves the current user authenticated for this execution context.
		/// </summary>
		public static IPrincipal CurrentPrincipal
		{
			// Inside a web request the request's user wins; otherwise the thread principal is
			// used, so the value depends on where the caller runs.
			get
			{
				if( HttpContext.Current == null )
				{
					return Thread.CurrentPrincipal;
				}
				else
				{
					return HttpContext.Current.User;
				}
			}
			set
			{
				if( HttpContext.Current != null )
				{
					HttpContext.Current.User = value;
				}
				else
				{
					Thread.CurrentPrincipal = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the current realm for this execution context.
		/// </summary>
		public static Realm CurrentRealm
		{
			// Inside a web request the value is kept per request; otherwise one value is shared.
			get { return HttpContext.Current == null ? currentRealm : (Realm)LocalContext[currentRealmName]; }
			set
			{
				if( HttpContext.Current == null ) { currentRealm = value; }
				else { LocalContext[currentRealmName] = value; }
			}
		}

		/// <summary>
		/// Retrieves the current user authenticated for this execution context.
		/// </summary>
		public static SystemUser CurrentUser
		{
			// Inside a web request the value is kept per request; otherwise one value is shared.
			get { return HttpContext.Current == null ? currentUser : (SystemUser)LocalContext[currentUserName]; }
			set
			{
				if( HttpContext.Current == null ) { currentUser = value; }
				else { LocalContext[currentUserName] = value; }
			}
		}

		/// <summary>
		/// Gets or sets the Presentation Context of the given user session
		/// </summary>
		public static PresentationContext PresentationContext { get; set; }

		/// <summary>
		/// Gets or sets the Provider Catalog of the given user session
		/// </summary>
        public static IProviderCatalog ProviderCatalog { get; set; }

		public static string StatusMessage { get; private set; }

		#endregion

		#region Method Definitions

		/// <summary>
		/// The extra entities are wrapped with a leading false flag before being passed on;
		/// handlers must unpack this two-element array. Nothing happens when no handler is
		/// attached.
		/// </summary>
		public static void Present( object requester, Type presentationEntityType, Func<object> getEntityToPresent, object dataContext, bool shouldExecuteFetch, object criteria, string navigationGroup, DockingLocation location, params object[] otherEntitiesToPresent )
		{
			if( PresentationRequested != null ) {
				PresentationRequested( requester, new PresentationRequestedEventArgs( presentationEntityType, getEntityToPresent, dataContext, shouldExecuteFetch, criteria, navigationGroup, location, new object[] { false, otherEntitiesToPresent } ) );
			}
		}

		public static event EventHandler<StatusMessageEventArgs> StatusMessageChanged = null;

		public static event EventHandler<StatusWatchRequestedEventArgs> StatusWatchRequested = null;

		public static void RequestStatusWatch( object obj )
		{
			if( StatusWatchRequested != null )
			{
				StatusWatchRequested( null, new StatusWatchRequestedEventArgs( obj ) );
			}
		}

		/// <summary>
		/// The message is stored before handlers run, so a handler reading StatusMessage sees the
		/// new text.
		/// </summary>
		public static void SetStatusMessage( string messageText )
		{
			StatusMessage = messageText;

			if( StatusMessageChanged != null )
			{
				StatusMessageChanged( null, new StatusMessageEventArgs( messageText ) );
			}
		}

		/// <summary>
		/// Accesses the local context.
		/// </summary>
		private static HybridDictionary GetLocalContext()
		{
			// Outside a web request the context lives in a named thread slot, so each thread has
			// its own dictionary and it is not shared with other threads.
			if( HttpContext.Current == null )
			{
				LocalDataStoreSlot slot = Thread.GetNamedDataSlot( localContextName );

				return (HybridDictionary)Thread.GetData( slot );
			}
			else
			{
				return (HybridDictionary)HttpContext.Current.Items[localContextName];
			}
		}

		/// <summary>
		/// Sets the local context.
		/// </summary>
		private static void SetLocalContext( HybridDictionary localContext )
		{
			if( HttpContext.Current == null )
			{
				LocalDataStoreSlot slot = Thread.GetNamedDataSlot( localContextName );
				Thread.SetData( slot, localContext );
			}
			else
			{
				HttpContext.Current.Items[localContextName] = localContext;
			}
		}

		#endregion
	}
}
