/*
 * These data classes are filled by LitJson from Graph API responses and matched by property name,
 * for example first_name. FBUserData keeps placeholder defaults for missing fields, falls back to
 * the nested picture for its large image url, and reformats the birthday on read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Social
{
	public class FBFriendList
	{
		private List<FBFriendData>	_data;
		private Paging				_paging;
		private Summary				_summary;
		
		public List<FBFriendData> data
		{
			get { return _data; }
			set { _data = value; }
		}
		
		public Paging paging
		{
			get { return _paging; }
			set { _paging = value; }
		}

		public Summary summary
		{
			get { return _summary; }
			set { _summary = value; }
		}

		/// <summary>
		/// Ids are joined with a trailing comma, so ids 1 and 2 give "1,2,", and an empty list
		/// gives an empty string. data must already be set.
		/// </summary>
		public string getIds()
		{
			if (_data.Count > 0)
			{
				StringBuilder sb = new StringBuilder();
				
				foreach (FBFriendData data in _data)
				{
					sb.Append(data.id + ",");
				}
				return sb.ToString();
			}
			return string.Empty;
		}
	}

	/// <summary>
	/// This has the same shape as FBFriendList; the separate type marks invitable friends in
	/// signatures.
	/// </summary>
	public class FBInvitableFriendList : FBFriendList
	{
		
	}

	public class FBFriendData : FBUserData
	{
		
	}
	
	public class FBUserData : ISocialUserData
	{
		
		private string _id;
		private string _fullName;
		/// <summary>
		/// These placeholder names and gender stay in place until a response supplies real values.
		/// </summary>
		private string _fName = "firstName";
		private string _lName = "lastName";
		private string _locale = "";
		private string _gender = "-1";
		private string _imageUrl = "";
		private string _bigImageUrl = "";
		private string _birthday = "";
		private bool _installed = false;
		Devices[] _devices;
		Picture _picture;
		/// <summary>
		///  https://developer.facebook.com/docs/graph-api/reference/v2.5/user#fields
		/// </summary>
		/// Если true игрок использовал игру(установлено из фейсбука)
		/// флаг, что приложение установлено.
		
		public bool installed
		{
			get { return _installed; }
			set { _installed = value; }
		}
		public string birthday
		{
			get { return getBirthdayInNormalFormat(_birthday); }
			set { _birthday = value; }
		}

		public string imageUrl
		{
			get { return _imageUrl; }
			set { _imageUrl = value; }
		}

		/// <summary>
		/// An explicitly set url takes priority; otherwise the parsed picture's url is used if
		/// there is one.
		/// </summary>
		public string bigImageUrl
		{
			get
			{
				if (string.IsNullOrEmpty(_bigImageUrl) && _picture != null)
				{
					return _picture.data.url;
				}
				return _bigImageUrl;
			}
			set { _bigImageUrl = value; }
		}

		public string gender
		{
			get { return _gender; }
			set { _gender = value; }
		}
		
		public string locale
		{
			get { return _locale; }
			set { _locale = value; }
		}
		
		public string id 
		{ 
			get { return _id; } 
			set { _id = value; } 
		}

		public string name 
		{ 
			get { return _fullName; } 
			set{ _fullName = value; } 
		}
		
		public string first_name 
		{ 
			get { return _fName; } 
			set { _fName = value; } 
		}

		/// <summary>
		/// This is a read-only alias of first_name, and lastname mirrors last_name the same way.
		/// </summary>
		public string firstname
		{
			get { return _fName; }
		}
		
		public string last_name 
		{ 
			get { return _lName; } 
			set { _lName = value; } 
		}
		
		public string lastname
		{
			get { return _lName; }
		}

		public Devices[] devices
		{
			get { return _devices; }
			set { _devices = value; }
		}

		public Picture picture
		{
			get { 
				return _picture; }
			set { _picture = value; }
		}


		/// <summary>
		/// Converts month/day/year to day.month.year and fills empty parts with DD, MM or YY. For
		/// example, 07/15/1990 becomes 15.07.1990 and 07/15 becomes 15.07.YY. A value with no slash
		/// is returned unchanged.
		/// </summary>
		private string getBirthdayInNormalFormat(string birthday)
		{
			if (string.IsNullOrEmpty(birthday) || birthday.IndexOf('/') == -1) return birthday;
			string[] dts = birthday.Split('/');
			return ((!string.IsNullOrEmpty(dts[1])) ? dts[1] : "DD") + "."
			       + ((!string.IsNullOrEmpty(dts[0])) ? dts[0] : "MM") + "."
			       + ((dts.Length > 2 && !string.IsNullOrEmpty(dts[2])) ? dts[2] : "YY");
		}
	}

	public class Picture
	{
		public Data data;
	}

	public class Data
	{
		public int height; 
		public int width;
		public bool is_silhouette;
		public string url;
	}
	
	public class Paging
	{
		public Cursors cursors;
	}
	
	public class Cursors
	{
		public string before;
		public string after;
	}

	public class Summary
	{
		public int total_count;
	}
	
	public class Devices
	{
		public string os;
		public string hardware;
	}
}
