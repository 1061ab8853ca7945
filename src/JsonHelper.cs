using UnityEngine;

using System;
using System.Security.Cryptography;


using System.IO.Compression;
/*
* JSON can only serialize arrays as object fields, not direct arrays. 
* Therefore the workaround is to wrap your array inside another object.
* The following class allows direct array serialization on Unity or .NET
* (both doesnt work in the same way, plus arrays with objects dont work well)
* It also allows you to just use fields, instead of the default object's [0] getters.
* Usage: 
*
*   //Your proper classes
*	[Serializable]
*	public class PacketRequest 
*	{
*		public int tileid;
*		public int type;
*		public int x;
*		public int y;
*		public int zone;
*		public int lvl;
*		public PacketRequest (int tileid, int type, int x, int y, int zone, int lvl)
*		{
*			this.tileid = tileid;
*			this.type = type;
*			this.x = x;
*			this.y = y;
*			this.zone = zone;
*			this.lvl = lvl;
*		}
*	}

*	[Serializable]
*	public class PacketTile2DResponse
*	{
*        public int id;
*		 public int x;
*		 public int y;
*		 public int type;
*		 public int zone;
*		 public int max;
*		 public int min;
*		 public int mtype;
*		 public int lvl;
*		 public PacketTile2DResponse (int id, int x, int y, int type, int zone, int max, int min, int mtype, int lvl)
*		 {
*            this.id = id;
*			 this.x = x;
*			 this.y = y;
*			 this.type = type;
*			 this.zone = zone;
*			 this.max = max;
*			 this.min = min;
*			 this.mtype = mtype;
*			 this.lvl = lvl;
*		 }
*	}
*   //As an array, then use the helper:
*   PacketRequest test = new PacketRequest(0,0,0,0,0,0);
*	string json = JsonHelper.ToJson<PacketRequest>(new PacketRequest[]{test});
*	PacketTile2DResponse[] responseList2d = JsonHelper.FromJson<PacketTile2DResponse>(responseJson);
*
*   NOTE: try surrounding JSON with {} if FromJson doesn't work (Items[x] can't be missing in JSON)
*/
public static class JsonHelper
{
	/// <summary>
	/// Expects the array under an "Items" key; wrap a bare JSON array with FixJson first.
	/// </summary>
	public static T[] FromJson<T>(string json)
	{
		Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>(json);
		return wrapper.Items;
	}

	public static string ToJson<T>(T[] array)
	{
		// Produces {"Items":[...]}, the shape FromJson reads back.
		Wrapper<T> wrapper = new Wrapper<T>();
		wrapper.Items = array;
		return JsonUtility.ToJson(wrapper);
	}

	/// <summary>
	/// Same output as ToJson, indented when prettyPrint is true.
	/// </summary>
	public static string ToJson<T>(T[] array, bool prettyPrint)
	{
		Wrapper<T> wrapper = new Wrapper<T>();
		wrapper.Items = array;
		return JsonUtility.ToJson(wrapper, prettyPrint);
	}

	public static string FixJson(string oldJson)
	{
		// Turns a bare array like [1,2] into {"Items":[1,2]}; the key must match the Items field.
		return "{\"Items\":" + oldJson + "}";
	}

	/// <summary>
	/// JsonUtility only writes types marked Serializable, so the wrapper needs this attribute.
	/// </summary>
	[Serializable]
	private class Wrapper<T>
	{
		public T[] Items;
	}
}
