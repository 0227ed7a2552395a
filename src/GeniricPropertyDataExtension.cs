/*
 * Parses extension properties from a LitJson string, giving each missing key a default, and copies
 * itself field by field.
 */
using UnityEngine;
using System.Collections;
using System;
using LitJson;

[Serializable]
public class GeniricPropertyDataExtension{
	public string person;
	public int version;
	public string basicType;
	public string colorType;
	public string tag;
	public string scene;
	public int lockDefault;
	public GeniricPropertyDataExtension(){}
	public GeniricPropertyDataExtension(string pId){
		// Null or empty input leaves every field at its C# default, so version is 0 here but 1
		// when parsed JSON only lacks the key.
		if (string.IsNullOrEmpty (pId)) {
			return;		
		}
		JsonData data = JsonMapper.ToObject (pId);
		IDictionary dict = (IDictionary)data;
		this.person 	= dict.Contains ("person")		?	data ["person"].GetString ()	: string.Empty;
		this.version	= dict.Contains ("version")		?	(int)data ["version"]			: 1;
		this.basicType	= dict.Contains ("basicType")	?	data ["basicType"].GetString ()	: string.Empty;
		this.colorType	= dict.Contains ("colorType")	?	data ["colorType"].GetString ()	: string.Empty;
		this.tag		= dict.Contains ("tag")			? 	data["tag"].GetString ()		: string.Empty;
		this.scene		= dict.Contains ("scene")		?	data ["scene"].GetString ()		: string.Empty;
		this.lockDefault= dict.Contains ("lockDefault")	?	(int)data ["lockDefault"]		: 0;
	}
		
	/// <summary>
	/// Returns a new instance with every field copied, typed as object, so callers must cast it.
	/// </summary>
	public object Clone() {
		return new GeniricPropertyDataExtension {
			person 				= this.person,
			version				= this.version,
			basicType			= this.basicType,
			colorType			= this.colorType,
			tag					= this.tag,
			scene				= this.scene,
			lockDefault			= this.lockDefault,
		};
	}
	
	/// <summary>
	/// Output is identical for every instance, because the placeholders get fixed literals, not
	/// fields.
	/// </summary>
	public override string ToString() {
		return string.Format("[ExtensionPropertyData: Id={0}, Type={1}]", new object[] {
			"id",
			"type"
		});
	}

}
