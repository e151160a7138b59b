using System;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using System.Xml.Serialization;

namespace Homograf
{
	/// <summary>
	/// Excepcion lanzada cuando la matriz de transformacion no ha sido definida
	/// </summary>
	class MatrizMT: System.ApplicationException
	{
		/// <summary>
		/// Parameterless on purpose: every throw carries the same message, which names the
		/// point-pair commands that build the matrix first.
		/// </summary>
		public MatrizMT():base("Matriz transformacion no existe! Introduzca los pares de puntos con defpar,defpar3d, def4p o def5p ")
		{
		}
	}
}
