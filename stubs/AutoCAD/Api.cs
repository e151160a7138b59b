// Sustituto de la API .NET de AutoCAD, que aquí no se puede tener: solo los tipos y miembros que
// llaman Homograf.cs, MatrizMT.cs y la línea de comandos (LineaComandos.cs), en sus espacios de
// nombres. El dibujo guarda sus objetos en una lista cuyo índice es el handle; el 0 es el espacio
// actual. El Editor lee las respuestas de la entrada estándar, una por línea.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.Runtime
{
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandMethodAttribute : Attribute
    {
        public CommandMethodAttribute(string globalName)
        {
            GlobalName = globalName;
        }

        public string GlobalName { get; private set; }
    }
}

namespace Autodesk.AutoCAD.Geometry
{
    public struct Point3d
    {
        readonly double x, y, z;

        public Point3d(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public double this[int i]
        {
            get { return i == 0 ? x : i == 1 ? y : z; }
        }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices
{
    public class Document
    {
        public Database Database { get; } = new Database();
        public Editor Editor { get; } = new Editor();
    }

    public class DocumentCollection
    {
        public Document MdiActiveDocument { get; set; }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public static class Application
    {
        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();
    }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum OpenMode { ForRead, ForWrite }

    public struct ObjectId
    {
        internal readonly int Handle;

        internal ObjectId(int handle)
        {
            Handle = handle;
        }
    }

    public class DBObject
    {
        public ObjectId ObjectId { get; internal set; }
    }

    public class Database
    {
        internal readonly List<DBObject> Objetos = new List<DBObject>();

        public Database()
        {
            //Handle 0: el espacio actual
            Objetos.Add(new BlockTableRecord { Db = this });
        }

        public ObjectId CurrentSpaceId
        {
            get { return new ObjectId(0); }
        }

        public TransactionManager TransactionManager
        {
            get { return new TransactionManager(this); }
        }
    }

    public class TransactionManager
    {
        readonly Database db;

        internal TransactionManager(Database db)
        {
            this.db = db;
        }

        public Transaction StartTransaction()
        {
            return new Transaction(db);
        }
    }

    public class Transaction : IDisposable
    {
        readonly Database db;
        readonly List<DBObject> nuevos = new List<DBObject>();
        bool confirmada;

        internal Transaction(Database db)
        {
            this.db = db;
        }

        public DBObject GetObject(ObjectId id, OpenMode modo)
        {
            // The OpenMode is ignored in this stub. An object opened ForRead can still be changed,
            // unlike in AutoCAD, which throws when such an object is modified.
            return db.Objetos[id.Handle];
        }

        public void AddNewlyCreatedDBObject(DBObject obj, bool anadir)
        {
            // The bool is ignored here, so the object is always tracked. In AutoCAD, false takes
            // it out of the transaction.
            nuevos.Add(obj);
        }

        public void Commit()
        {
            confirmada = true;
        }

        //Sin Commit se quita del dibujo lo añadido en la transacción
        public void Dispose()
        {
            // Only objects passed to AddNewlyCreatedDBObject are undone, and each leaves a null
            // slot. AutoCAD's abort also rolls back changes to existing objects.
            if (!confirmada)
                foreach (DBObject obj in nuevos)
                    db.Objetos[obj.ObjectId.Handle] = null;
        }
    }

    public class BlockTableRecord : DBObject
    {
        internal Database Db;

        public ObjectId AppendEntity(Entity ent)
        {
            ent.ObjectId = new ObjectId(Db.Objetos.Count);
            Db.Objetos.Add(ent);
            return ent.ObjectId;
        }
    }

    public class Entity : DBObject
    {
        internal readonly string Tipo;
        internal readonly Point3d[] Puntos;

        internal Entity(string tipo, params Point3d[] puntos)
        {
            Tipo = tipo;
            Puntos = puntos;
        }

        //Sin capas ni colores en el sustituto: no hay nada que poner
        public void SetDatabaseDefaults()
        {
        }
    }

    public class Line : Entity
    {
        public Line(Point3d inicio, Point3d fin) : base("LINE", inicio, fin)
        {
        }

        public double StartParam
        {
            get { return 0; }
        }

        /// <summary>
        /// In this stub the parameter always runs from 0 to 1, so GetPointAtParameter takes a
        /// fraction of the segment. In AutoCAD, a Line's parameter is the distance from its start,
        /// so EndParam is its length.
        /// </summary>
        public double EndParam
        {
            get { return 1; }
        }

        public Point3d GetPointAtParameter(double t)
        {
            Point3d a = Puntos[0], b = Puntos[1];
            return new Point3d(a[0] + (b[0] - a[0]) * t, a[1] + (b[1] - a[1]) * t, a[2] + (b[2] - a[2]) * t);
        }
    }

    public class DBPoint : Entity
    {
        public DBPoint(Point3d posicion) : base("POINT", posicion)
        {
        }

        public Point3d Position
        {
            get { return Puntos[0]; }
        }
    }

    public class Face : Entity
    {
        //La visibilidad de las aristas no se guarda en el sustituto
        public Face(Point3d p1, Point3d p2, Point3d p3, Point3d p4, bool v1, bool v2, bool v3, bool v4)
            : base("3DFACE", p1, p2, p3, p4)
        {
        }

        public Point3d GetVertexAt(int i)
        {
            return Puntos[i];
        }
    }
}

namespace Autodesk.AutoCAD.EditorInput
{
    public enum PromptStatus { OK, Cancel, Error }

    public class PromptPointOptions
    {
        public PromptPointOptions(string message)
        {
            Message = message;
        }

        public string Message { get; set; }
    }

    public class PromptPointResult
    {
        public PromptStatus Status { get; internal set; }
        public Point3d Value { get; internal set; }
    }

    public class PromptSelectionOptions
    {
        public string MessageForAdding { get; set; }
        public bool AllowDuplicates { get; set; }
        public bool AllowSubSelections { get; set; }
        public bool RejectObjectsFromNonCurrentSpace { get; set; }
        public bool RejectObjectsOnLockedLayers { get; set; }
    }

    public class PromptSelectionResult
    {
        public PromptStatus Status { get; internal set; }
        public SelectedObject[] Value { get; internal set; }
    }

    public class SelectedObject
    {
        public ObjectId ObjectId { get; internal set; }
    }

    public class Editor
    {
        //Escribe la solicitud, lee la respuesta y la repite; null al final de la entrada
        static string Pregunta(string mensaje)
        {
            Console.Write(mensaje);
            string respuesta = Console.ReadLine();
            Console.Write(respuesta);
            return respuesta;
        }

        //Respuesta x,y o x,y,z; línea vacía o fin de la entrada: cancelar, como Esc
        public PromptPointResult GetPoint(PromptPointOptions ppo)
        {
            string respuesta = Pregunta(ppo.Message);
            if (string.IsNullOrEmpty(respuesta))
                return new PromptPointResult { Status = PromptStatus.Cancel };
            double[] c = respuesta.Split(',').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            return new PromptPointResult { Status = PromptStatus.OK, Value = new Point3d(c[0], c[1], c.Length > 2 ? c[2] : 0) };
        }

        //Respuesta: los handles separados por espacios; sin nada seleccionado, Error y sin Value
        public PromptSelectionResult GetSelection(PromptSelectionOptions pso)
        {
            // Only MessageForAdding is used here. The other PromptSelectionOptions flags have no
            // effect.
            SelectedObject[] sel = (Pregunta(pso.MessageForAdding) ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(h => new SelectedObject { ObjectId = new ObjectId(int.Parse(h)) }).ToArray();
            if (sel.Length == 0)
                return new PromptSelectionResult { Status = PromptStatus.Error };
            return new PromptSelectionResult { Status = PromptStatus.OK, Value = sel };
        }

        public void WriteMessage(string mensaje)
        {
            Console.Write(mensaje);
        }
    }
}
