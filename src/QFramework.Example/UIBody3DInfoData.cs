/*
 * Carries the Body3D body handed to a body-info panel when it opens.
 */
using QFramework;
using UnityEngine;
using UnityEngine.UI;
namespace QFramework.Example
{
	// Generate Id:83efeb9c-5640-4b8c-a9bf-dcc7cdc0895b
	public class UIBody3DInfoData : UIPanelData
	{
		public XMLTool.Body3D.Body body;
	}
}
