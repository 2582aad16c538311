/*
 * Describes one notification for the widget, with its text, time, count, source and contact data.
 * Name, Title and ProfileImage are worked out on each read: Name and the image may look up the
 * contact behind ContactReference through ExtensionUtils, and Title falls back to Message. Equals
 * compares through those getters.
 */
using System;
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.Net;

namespace SmartExtensionCS.Utils.Widget
{
	public class NotificationWidgetEvent
	{
		protected string name_;
		protected string title_;

		public Context Context { get; protected set; }

		public string Name
		{
			get {
				// A set name wins; otherwise the contact is looked up on every read and the result
				// is not stored in name_.
				if(name_ == null)
				{
					if(ContactReference != null)
					{
						Android.Net.Uri contactUri = Android.Net.Uri.Parse(ContactReference);
						return ExtensionUtils.GetContactName(Context, contactUri);
	
					}
					
					if (Dbg.DEBUG)
					{
						Dbg.Error("No name");
					}
				}
				// Reached with null when neither a name nor a contact reference is set.
				return name_;
			}
			set {name_ = value;}
		}
		public string Title
		{
			// With no title set, the message text serves as the title.
			get {return title_ == null? Message : title_;}
			set {title_ = value;}
		}

		public string Message { get; set; }
		public long Time { get; set; }
		public int Count { get; set; }
		public int SourceId { get; set; }
		public string ContactReference { get; set; }
		public string ProfileImageUri { get; set; }
		public Bitmap ProfileImage
		{
			get
			{
				// An explicit profile image URI is tried before the contact photo; with neither,
				// null is returned.
				if(ProfileImageUri != null)
				{
					return ExtensionUtils.GetBitmapFromUri(Context, ProfileImageUri);
				}

				if(ContactReference != null)
				{
					Android.Net.Uri contactUri = Android.Net.Uri.Parse(ContactReference);
					return ExtensionUtils.GetContactPhoto(Context, contactUri);

				}
				
				if (Dbg.DEBUG)
				{
					Dbg.Error("No image available");
				}
				
				return null;
			}
		}
		public string FriendKey { get; set; }
		

		public NotificationWidgetEvent(Context context)
		{
			Context = context;
		}

		public override bool Equals(object obj)
		{
			if(obj == null)
			{
				return false;
			}

			NotificationWidgetEvent o = obj as NotificationWidgetEvent;
			
			if(o == null)
			{
				return false;
			}

			// Name and Title go through their getters, so this comparison can trigger contact
			// lookups.
			if(!string.Equals(Name, o.Name))
			{
				return false;
			}
			
			if(!string.Equals(Title, o.Title))
			{
				return false;
			}
			
			if(!Time.Equals(o.Time))
			{
				return false;
			}
			
			if(!(Count.Equals(o.Count)))
			{
				return false;
			}
			
			if(!SourceId.Equals(o.SourceId))
			{
				return false;
			}
			
			if(!string.Equals(ContactReference, o.ContactReference))
			{
				return false;
			}
			
			if(!string.Equals(ProfileImageUri, o.ProfileImageUri))
			{
				return false;
			}
			
			if(!string.Equals(FriendKey, o.FriendKey))
			{
				return false;
			}
			
			return true;
		}
	}
}
