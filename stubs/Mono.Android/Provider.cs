// Part of the stand-in for the Android platform (Mono.Android): Android.Provider — contacts and media store helpers.
using System.IO;
using Android.Content;
using Android.Database;
using Android.Graphics;
using Uri = Android.Net.Uri;

namespace Android.Provider
{
	public sealed class ContactsContract
	{
		private ContactsContract() { }

		public sealed class Contacts
		{
			private Contacts() { }

			public static class InterfaceConsts
			{
				public const string DisplayName = "display_name";
			}

			/// <summary>The photo column (a blob) of the contact row, or null when it has none.</summary>
			public static Stream OpenContactPhotoInputStream(ContentResolver cr, Uri contactUri)
			{
				ICursor cursor = cr.Query(contactUri, new[] { "photo" }, null, null, null);
				if (cursor == null) return null;
				try
				{
					if (!cursor.MoveToFirst()) return null;
					int index = cursor.GetColumnIndex("photo");
					byte[] photo = index < 0 || cursor.IsNull(index) ? null : cursor.GetBlob(index);
					return photo == null ? null : new MemoryStream(photo, writable: false);
				}
				finally
				{
					cursor.Close();
				}
			}
		}
	}

	public sealed class MediaStore
	{
		private MediaStore() { }

		public sealed class Images
		{
			private Images() { }

			public sealed class Media
			{
				private Media() { }

				/// <summary>Decodes the image the URI opens (see ContentResolver.OpenInputStream).</summary>
				public static Bitmap GetBitmap(ContentResolver cr, Uri url)
				{
					using (Stream stream = cr.OpenInputStream(url))
					{
						return BitmapFactory.DecodeStream(stream);
					}
				}
			}
		}
	}
}
