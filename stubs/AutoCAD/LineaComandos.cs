// Sustituto de la línea de comandos de AutoCAD (acad.exe), que aquí no se puede tener. Carga la DLL
// del complemento dada como argumento, como NETLOAD, y lee de la entrada estándar, como un guion de
// AutoCAD, una línea cada vez: un comando o la respuesta a la solicitud abierta. Al final de la
// entrada lista las entidades del dibujo.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Acad
{
    public static class LineaComandos
    {
        public static void Main(string[] args)
        {
            //NETLOAD: los métodos con [CommandMethod] del complemento y los de dibujo de este programa
            var comandos = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);
            foreach (Assembly ensamblado in new[] { typeof(LineaComandos).Assembly, Assembly.LoadFrom(args[0]) })
                foreach (MethodInfo metodo in ensamblado.GetTypes().SelectMany(t => t.GetMethods()))
                    foreach (CommandMethodAttribute atributo in metodo.GetCustomAttributes(typeof(CommandMethodAttribute), false))
                        comandos[atributo.GlobalName] = metodo;

            Document doc = new Document();
            Application.DocumentManager.MdiActiveDocument = doc;
            string linea;
            while ((linea = Console.ReadLine()) != null)
            {
                MethodInfo metodo;
                linea = linea.Trim();
                if (linea == "") continue;
                Console.Write("\nComando: " + linea);
                if (!comandos.TryGetValue(linea, out metodo))
                    Console.Write("\nComando desconocido.");
                else
                    try
                    {
                        metodo.Invoke(Activator.CreateInstance(metodo.DeclaringType), null);
                    }
                    catch (TargetInvocationException e)
                    {
                        Console.Write("\nError: " + e.InnerException.Message);
                    }
            }

            //Entidades del dibujo: handle, tipo y puntos
            Console.WriteLine("\nDibujo:");
            foreach (Entity ent in doc.Database.Objetos.OfType<Entity>())
                Console.WriteLine(ent.ObjectId.Handle + " " + ent.Tipo + string.Concat(ent.Puntos.Select(Texto)));
        }

        static string Texto(Point3d p)
        {
            //Redondeo a 6 decimales; + 0.0 quita el signo de -0
            return " (" + string.Join(",", new[] { p[0], p[1], p[2] }.Select(v => (Math.Round(v, 6) + 0.0).ToString(CultureInfo.InvariantCulture))) + ")";
        }
    }

    //Comandos de dibujo, para tener entidades que seleccionar
    public class Dibujo
    {
        [CommandMethod("LINE")]
        public void Linea()
        {
            Dibuja(2, p => new Line(p[0], p[1]));
        }

        [CommandMethod("POINT")]
        public void Punto()
        {
            Dibuja(1, p => new DBPoint(p[0]));
        }

        [CommandMethod("3DFACE")]
        public void Cara3d()
        {
            Dibuja(4, p => new Face(p[0], p[1], p[2], p[3], true, true, true, true));
        }

        //Pide n puntos; con una cancelación no dibuja nada
        static void Dibuja(int n, Func<Point3d[], Entity> crea)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Point3d[] p = new Point3d[n];
            for (int i = 0; i < n; i++)
            {
                PromptPointResult ppRes = doc.Editor.GetPoint(new PromptPointOptions("\nPrecise punto " + (i + 1) + ": "));
                if (ppRes.Status != PromptStatus.OK) return;
                p[i] = ppRes.Value;
            }
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                BlockTableRecord btr = (BlockTableRecord)tr.GetObject(doc.Database.CurrentSpaceId, OpenMode.ForWrite);
                Entity ent = crea(p);
                btr.AppendEntity(ent);
                tr.AddNewlyCreatedDBObject(ent, true);
                tr.Commit();
            }
        }
    }
}
