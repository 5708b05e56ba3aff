/*
 * Reads each FEATURES/FEATURE text of the connection XML into a ProviderFeature list at
 * construction, then answers membership checks against it.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace IBM.Data.Tools.Provider.Common
{
	/// <summary>The features that the connection XML lists under FEATURES/FEATURE.</summary>
	public class ProviderFeatureList
	{
		private readonly List<ProviderFeature> features = new List<ProviderFeature>();

		public ProviderFeatureList(XmlNode connectionNode)
		{
			foreach (XmlNode node in connectionNode.SelectNodes("FEATURES/FEATURE"))
			{
				// Enum.Parse throws on a name ProviderFeature lacks, so construction fails on such
				// XML.
				features.Add((ProviderFeature)Enum.Parse(typeof(ProviderFeature), node.InnerText.Trim()));
			}
		}

		public bool IsFeatureSupported(ProviderFeature feature)
		{
			return features.Contains(feature);
		}
	}
}
