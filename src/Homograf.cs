/*
 * Provides drawing commands that compute a projective transformation (homography) from point pairs
 * the user picks and then add transformed copies of selected entities. Def4p and Defpar gather
 * four pairs, and Matriz2D solves an 8x8 linear system into the 3x3 matrix Trans2, which Homologia
 * applies to each point inside Transforma. Def5p and Defpar3d gather five pairs, and Matriz solves
 * a 15x15 system into the 4x4 matrix Trans, which Homologia3d applies inside Transforma3d. The two
 * matrices are static, so a definition command must run before its transform command. Transforma,
 * Transforma3d and MuestraMatriz can also be run alone, and they then reuse the last matrix
 * defined.
 */
using System.Security;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using System.Windows.Forms;
using MatrixLib;
namespace Homograf
{
    /// <summary>
    /// Groups the AutoCAD commands with the matrix solvers and point mappers they share. All
    /// commands talk to whichever document is active when they run.
    /// </summary>
    public class Homograf
    {
        /// <summary>
        /// 4x4 homogeneous 3D matrix written only by Matriz and read by Homologia3d and
        /// muestraMatriz. It is static, so it keeps its value between commands while the assembly
        /// is loaded and is shared by every instance of the class.
        /// </summary>
        static Matrix Trans;
        /// <summary>
        /// 3x3 homogeneous 2D matrix written only by Matriz2D and read by Homologia. Like Trans it
        /// is static and stays null until a 2D definition has completed.
        /// </summary>
        static Matrix Trans2;

        //Definición de la homología 2D por 4 puntos
        [CommandMethod("Def4p")]
        public void Def4p()
        {
            // Asks for the four source points A to D first and then their four images A' to D'.
            // Matriz2D pairs them by letter, so the order of clicks decides which point maps to
            // which.
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            PromptPointResult ppRes;
            Point3d A1, A2, B1, B2, C1, C2, D1, D2;
            // One options object is reused for every prompt. Only its Message changes between the
            // calls to GetPoint.
            PromptPointOptions ppo = new PromptPointOptions("");
            //Selección del primer punto privilegiado
            ppo.Message = "\nMarque el punto A : ";
            ppRes = doc.Editor.GetPoint(ppo);
            A1 = ppRes.Value;
            if (ppRes.Status == PromptStatus.Cancel) return;
            //Selección del segundo punto privilegiado
            ppo.Message = "\nMarque el punto B : ";
            ppRes = doc.Editor.GetPoint(ppo);
            B1 = ppRes.Value;
            if (ppRes.Status == PromptStatus.Cancel) return;
             //Selección del tercer punto privilegiado
            ppo.Message = "\nMarque el punto C : ";
            ppRes = doc.Editor.GetPoint(ppo);
            C1 = ppRes.Value;
            if (ppRes.Status == PromptStatus.Cancel) return;
            //Selección del cuarto punto privilegiado
            ppo.Message = "\nMarque el punto D : ";
            ppRes = doc.Editor.GetPoint(ppo);
            D1 = ppRes.Value;
            if (ppRes.Status == PromptStatus.Cancel) return;
            //Selección del primer punto imagen
            ppo.Message = "\nMarque el punto A' : ";
            ppRes = doc.Editor.GetPoint(ppo);
            A2 = ppRes.Value;
            if (ppRes.Status == PromptStatus.Cancel) return;
            //Selección del segundo punto imagen
            ppo.Message = "\nMarque el punto B' : ";
            ppRes = doc.Editor.GetPoint(ppo);
            B2 = ppRes.Value;
            if (ppRes.Status == PromptStatus.Cancel) return;
            //Selección del tercer punto imagen
            ppo.Message = "\nMarque el punto C' : ";
            ppRes = doc.Editor.GetPoint(ppo);
            C2 = ppRes.Value;
            if (ppRes.Status == PromptStatus.Cancel) return;
            //Selección del cuarto punto imagen
            ppo.Message = "\nMarque el punto D' : ";
            ppRes = doc.Editor.GetPoint(ppo);
            D2 = ppRes.Value;
            // Each prompt's status is checked: a cancel at any of them ends the command before the
            // matrix is built.
            if (ppRes.Status == PromptStatus.Cancel) return;

                         
            // Builds Trans2 first, because Transforma reads it through Homologia for every
            // selected entity. Transforma then asks for the selection at once, within the same
            // command.
            Matriz2D(A1, A2, B1, B2, C1, C2, D1, D2);

            Transforma();
        }
        //Definición homología 2D sobre paralelogramo
        [CommandMethod("Defpar")]
        public void Defpar()
        {
            // Produces the same matrix as Def4p from the same eight points. The only difference is
            // the prompt order, which alternates each source point with its image. Nothing here
            // checks that the four source points form a parallelogram.
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            PromptPointResult ppRes;
            Point3d A1, A2, B1, B2, C1, C2, D1, D2;
            PromptPointOptions ppo = new PromptPointOptions("");
            //Selección del primer punto privilegiado
            ppo.Message = "\nMarque el punto A : ";
            ppRes = doc.Editor.GetPoint(ppo);
            A1 = ppRes.Value;
            if (ppRes.Status == PromptStatus.Cancel) return;
            //Selección del primer punto imagen
            ppo.Message = "\nMarque el punto A' : ";
            ppRes = doc.Editor.GetPoint(ppo);
            A2 = ppRes.Value;
            if (ppRes.Status == PromptStatus.Cancel) return;
            //Selección del segundo punto privilegiado
            ppo.Message = "\nMarque el punto B : ";
            ppRes = doc.Editor.GetPoint(ppo);
            B1 = ppRes.Value;
            if (ppRes.Status == PromptStatus.Cancel) return;
            //Selección del segundo punto imagen
            ppo.Message = "\nMarque el punto B' : ";
            ppRes = doc.Editor.GetPoint(ppo);
            B2 = ppRes.Value;
            if (ppRes.Status == PromptStatus.Cancel) return;
            //Selección del tercer punto privilegiado
            ppo.Message = "\nMarque el punto C : ";
            ppRes = doc.Editor.GetPoint(ppo);
            C1 = ppRes.Value;
            if (ppRes.Status == PromptStatus.Cancel) return;
            //Selección del tercer punto imagen
            ppo.Message = "\nMarque el punto C' : ";
            ppRes = doc.Editor.GetPoint(ppo);
            C2 = ppRes.Value;
            if (ppRes.Status == PromptStatus.Cancel) return;
            //Selección del cuarto punto privilegiado
            ppo.Message = "\nMarque el punto D : ";
            ppRes = doc.Editor.GetPoint(ppo);
            D1 = ppRes.Value;
            if (ppRes.Status == PromptStatus.Cancel) return;
            //Selección del cuarto punto imagen
            ppo.Message = "\nMarque el punto D' : ";
            ppRes = doc.Editor.GetPoint(ppo);
            D2 = ppRes.Value;

            if (ppRes.Status == PromptStatus.Cancel) return;
                        
            // Each pair is passed in the same argument positions as in Def4p. Matriz2D therefore
            // never sees which prompt order was used.
            Matriz2D(A1, A2, B1, B2, C1, C2, D1, D2);

            Transforma();
        }


        //Definición de la homología 3D por 5 puntos
        [CommandMethod("Def5p")]
        public void Def5p()
        {
            // Asks for the five source points A to E and then their five images. Five pairs give
            // the 15 equations that Matriz needs for its 15 unknowns.
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            PromptPointResult ppRes;
            Point3d A1, A2, B1, B2, C1, C2, D1, D2,E1,E2;
            PromptPointOptions ppo = new PromptPointOptions("");
            //Selección del primer punto privilegiado
            ppo.Message = "\nMarque el punto A : ";
            ppRes = doc.Editor.GetPoint(ppo);
            A1 = ppRes.Value;
            if (ppRes.Status == PromptStatus.Cancel) return;
            //Selección del segundo punto privilegiado
            ppo.Message = "\nMarque el punto B : ";
            ppRes = doc.Editor.GetPoint(ppo);
            B1 = ppRes.Value;
            if (ppRes.Status == PromptStatus.Cancel) return;
            //Selección del tercer punto privilegiado
            ppo.Message = "\nMarque el punto C : ";
            ppRes = doc.Editor.GetPoint(ppo);
            C1 = ppRes.Value;
            if (ppRes.Status == PromptStatus.Cancel) return;
            //Selección del cuarto punto privilegiado
            ppo.Message = "\nMarque el punto D : ";
            ppRes = doc.Editor.GetPoint(ppo);
            D1 = ppRes.Value;
            if (ppRes.Status == PromptStatus.Cancel) return;
            //Selección del quinto punto privilegiado
            ppo.Message = "\nMarque el punto E : ";
            ppRes = doc.Editor.GetPoint(ppo);
            E1 = ppRes.Value;
            if (ppRes.Status == PromptStatus.Cancel) return;



            //Selección del primer punto imagen
            ppo.Message = "\nMarque el punto A' : ";
            ppRes = doc.Editor.GetPoint(ppo);
            A2 = ppRes.Value;
            if (ppRes.Status == PromptStatus.Cancel) return;

            //Selección del segundo punto imagen
            ppo.Message = "\nMarque el punto B' : ";
            ppRes = doc.Editor.GetPoint(ppo);
            B2 = ppRes.Value;
            if (ppRes.Status == PromptStatus.Cancel) return;

            //Selección del tercer punto imagen
            ppo.Message = "\nMarque el punto C' : ";
            ppRes = doc.Editor.GetPoint(ppo);
            C2 = ppRes.Value;
            if (ppRes.Status == PromptStatus.Cancel) return;

            //Selección del cuarto punto imagen
            ppo.Message = "\nMarque el punto D' : ";
            ppRes = doc.Editor.GetPoint(ppo);
            D2 = ppRes.Value;
            if (ppRes.Status == PromptStatus.Cancel) return;

            //Selección del quinto punto imagen
            ppo.Message = "\nMarque el punto E' : ";
            ppRes = doc.Editor.GetPoint(ppo);
            E2 = ppRes.Value;

            // As in Def4p, a cancel at any prompt ends the command.
            if (ppRes.Status == PromptStatus.Cancel) return;

               

            //Matriz
            Matriz(A1, A2, B1, B2, C1, C2, D1, D2, E1, E2);
            //Transformación sobre la selección
            Transforma3d();
        }


        //Definición de la homología 3D para el paralelepípedo
        [CommandMethod("Defpar3d")]
        public void Defpar3d()
        {
            // Same data as Def5p, but each source point is followed by its image. Only the prompt
            // order differs.
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            PromptPointResult ppRes;
            Point3d A1, A2, B1, B2, C1, C2, D1, D2, E1, E2;
            PromptPointOptions ppo = new PromptPointOptions("");
            //Selección del primer punto privilegiado
            ppo.Message = "\nMarque el punto A : ";
            ppRes = doc.Editor.GetPoint(ppo);
            A1 = ppRes.Value;
            if (ppRes.Status == PromptStatus.Cancel) return;
           
            //Selección del primer punto imagen
            ppo.Message = "\nMarque el punto A' : ";
            ppRes = doc.Editor.GetPoint(ppo);
            A2 = ppRes.Value;
            if (ppRes.Status == PromptStatus.Cancel) return;
            //Selección del segundo punto privilegiado
            ppo.Message = "\nMarque el punto B : ";
            ppRes = doc.Editor.GetPoint(ppo);
            B1 = ppRes.Value;
            if (ppRes.Status == PromptStatus.Cancel) return;
            //Selección del segundo punto imagen
            ppo.Message = "\nMarque el punto B' : ";
            ppRes = doc.Editor.GetPoint(ppo);
            B2 = ppRes.Value;
            if (ppRes.Status == PromptStatus.Cancel) return;
            //Selección del tercer punto privilegiado
            ppo.Message = "\nMarque el punto C : ";
            ppRes = doc.Editor.GetPoint(ppo);
            C1 = ppRes.Value;
            if (ppRes.Status == PromptStatus.Cancel) return;
            //Selección del tercer punto imagen
            ppo.Message = "\nMarque el punto C' : ";
            ppRes = doc.Editor.GetPoint(ppo);
            C2 = ppRes.Value;
            if (ppRes.Status == PromptStatus.Cancel) return;
            //Selección del cuarto punto privilegiado
            ppo.Message = "\nMarque el punto D : ";
            ppRes = doc.Editor.GetPoint(ppo);
            D1 = ppRes.Value;
            if (ppRes.Status == PromptStatus.Cancel) return;
            //Selección del cuarto punto imagen
            ppo.Message = "\nMarque el punto D' : ";
            ppRes = doc.Editor.GetPoint(ppo);
            D2 = ppRes.Value;
            if (ppRes.Status == PromptStatus.Cancel) return;
            //Selección del quinto punto privilegiado
            ppo.Message = "\nMarque el punto E : ";
            ppRes = doc.Editor.GetPoint(ppo);
            E1 = ppRes.Value;
            if (ppRes.Status == PromptStatus.Cancel) return;
            //Selección del quinto punto imagen
            ppo.Message = "\nMarque el punto E' : ";
            ppRes = doc.Editor.GetPoint(ppo);
            E2 = ppRes.Value;
            if (ppRes.Status == PromptStatus.Cancel) return;

            // Trans must be set before Transforma3d runs, because Homologia3d reads it for every
            // vertex.
            Matriz(A1, A2, B1, B2, C1, C2, D1, D2, E1, E2);
            Transforma3d();
        }


        //Transformación 3d
        [CommandMethod("Transforma3d")]
        public void Transforma3d()
        {
            // Adds a transformed copy of each selected line, point and 3D face to the current
            // space and leaves the originals unchanged. Entities of any other type are passed over
            // without a message.
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            PromptSelectionOptions pso = new PromptSelectionOptions();
            // The selection excludes objects outside the current space. The sources therefore come
            // from the same block table record that receives the copies.
            pso.MessageForAdding = "\nSeleccione entidades: ";
            pso.AllowDuplicates = false;
            pso.AllowSubSelections = true;
            pso.RejectObjectsFromNonCurrentSpace = true;
            pso.RejectObjectsOnLockedLayers = false;
            PromptSelectionResult selRes = ed.GetSelection(pso);
            // An empty or cancelled selection returns before any transaction is started, so the
            // drawing is left unchanged.
            if (selRes.Status != PromptStatus.OK) return;
            // Every copy is added in this single transaction. If anything inside throws, the using
            // block disposes it without Commit and all copies made so far are discarded.
            Transaction tr = db.TransactionManager.StartTransaction();
            using (tr)
            {
                // The current space is opened for write only so that new entities can be appended
                // to it.
                BlockTableRecord btr = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
                foreach (SelectedObject selObj in selRes.Value)
                {
                    // Source entities are opened read-only because they are only read, never
                    // changed.
                    Entity ent = (Entity)tr.GetObject(selObj.ObjectId, OpenMode.ForRead);

                    //Si entidad LÍNEA
                    Line l = ent as Line;
                    if (l != null)
                    {
                        try
                        {
                            double inc;
                            //Obtención de los puntos extremos de la línea
                            inc = l.EndParam - l.StartParam;
                            Point3d pt1, pt1t, pt2, pt2t;
                            // StartParam plus (EndParam minus StartParam) is EndParam, so pt1 and
                            // pt2 are the two endpoints of the line.
                            pt1 = l.GetPointAtParameter(l.StartParam);
                            pt1t = Homologia3d(pt1);
                            pt2 = l.GetPointAtParameter(l.StartParam + inc);
                            pt2t = Homologia3d(pt2);
                            // The new line takes the drawing's current defaults, such as layer and
                            // colour, instead of the source line's properties.
                            Line l1 = new Line(pt1t, pt2t);
                            l1.SetDatabaseDefaults();
                            btr.AppendEntity(l1);
                            tr.AddNewlyCreatedDBObject(l1, true);
                        }
                        catch
                        {
                            // Any failure while building or adding the line, including a null
                            // Trans in Homologia3d, leaves this method as MatrizMT and aborts the
                            // whole transaction.
                            throw (new MatrizMT());
                        }
                    }


                    //Si entidad puntual
                    if (ent is DBPoint)
                    {
                        Point3d pt1, pt1t;
                        // Points are mapped with no try block. A null Trans still ends as
                        // MatrizMT, because Homologia3d throws that type itself.
                        pt1 = ((DBPoint)ent).Position;
                        pt1t = Homologia3d(pt1);
                        DBPoint punto = new DBPoint(pt1t);
                        btr.AppendEntity(punto);
                        tr.AddNewlyCreatedDBObject(punto, true);
                    }
                   
                    //Transformar un polígono
                    if(ent is Face)
                    {
                        try
                        {
                            // All four vertices are mapped, indexes 0 to 3. A face with only three
                            // distinct corners repeats one vertex, so the copy stays consistent
                            // with the source.
                            Face poligono = (Face)ent;
                            Point3d p1, p1t, p2, p2t, p3, p3t, p4, p4t;
                            p1 = poligono.GetVertexAt(0);
                            p1t = Homologia3d(p1);
                            p2 = poligono.GetVertexAt(1);
                            p2t = Homologia3d(p2);
                            p3 = poligono.GetVertexAt(2);
                            p3t = Homologia3d(p3);
                            p4 = poligono.GetVertexAt(3);
                            p4t = Homologia3d(p4);
                            // The four true flags make every edge of the copy visible, whatever
                            // the edge visibility of the source face.
                            Face poli1 = new Face(p1t, p2t, p3t, p4t,true,true,true, true);
                            btr.AppendEntity(poli1);
                            tr.AddNewlyCreatedDBObject(poli1, true);
                        }
                        catch
                        {
                            throw (new MatrizMT());
                        }
                    }

                }
                // Commit is reached only after every selected entity has been handled, so either
                // all copies are kept or none.
                tr.Commit();
            }
        }


        //Método para generar la matriz de transformación 3d
        public void Matriz(Point3d A1, Point3d A2, Point3d B1, Point3d B2, Point3d C1, Point3d C2, Point3d D1, Point3d D2,Point3d E1,Point3d E2)
        {

            // Each row encodes one coordinate equation of x' = (h11 x + h12 y + h13 z + h14)/(h41
            // x + h42 y + h43 z + 1), multiplied out so that it is linear in the unknowns. Rows
            // 0-4 handle x', rows 5-9 handle y' and rows 10-14 handle z'. Columns 0-3, 4-7 and
            // 8-11 hold the numerator unknowns for x', y' and z', and columns 12-14 hold the
            // shared denominator unknowns h41 to h43.
            double[,] a1 =
           {

                          {A1[0],A1[1],A1[2],1,0,0,0,0,0,0,0,0,-A1[0]*A2[0],-A1[1]*A2[0],-A1[2]*A2[0]},
                          {B1[0],B1[1],B1[2],1,0,0,0,0,0,0,0,0,-B1[0]*B2[0],-B1[1]*B2[0],-B1[2]*B2[0]},
                          {C1[0],C1[1],C1[2],1,0,0,0,0,0,0,0,0,-C1[0]*C2[0],-C1[1]*C2[0],-C1[2]*C2[0]},
                          {D1[0],D1[1],D1[2],1,0,0,0,0,0,0,0,0,-D1[0]*D2[0],-D1[1]*D2[0],-D1[2]*D2[0]},
                          {E1[0],E1[1],E1[2],1,0,0,0,0,0,0,0,0,-E1[0]*E2[0],-E1[1]*E2[0],-E1[2]*E2[0]},

                          {0,0,0,0,A1[0],A1[1],A1[2],1,0,0,0,0,-A1[0]*A2[1],-A1[1]*A2[1],-A1[2]*A2[1]},
                          {0,0,0,0,B1[0],B1[1],B1[2],1,0,0,0,0,-B1[0]*B2[1],-B1[1]*B2[1],-B1[2]*B2[1]},
                          {0,0,0,0,C1[0],C1[1],C1[2],1,0,0,0,0,-C1[0]*C2[1],-C1[1]*C2[1],-C1[2]*C2[1]},
                          {0,0,0,0,D1[0],D1[1],D1[2],1,0,0,0,0,-D1[0]*D2[1],-D1[1]*D2[1],-D1[2]*D2[1]},
                          {0,0,0,0,E1[0],E1[1],E1[2],1,0,0,0,0,-E1[0]*E2[1],-E1[1]*E2[1],-E1[2]*E2[1]},

                          {0,0,0,0,0,0,0,0,A1[0],A1[1],A1[2],1,-A1[0]*A2[2],-A1[1]*A2[2],-A1[2]*A2[2]},
                          {0,0,0,0,0,0,0,0,B1[0],B1[1],B1[2],1,-B1[0]*B2[2],-B1[1]*B2[2],-B1[2]*B2[2]},
                          {0,0,0,0,0,0,0,0,C1[0],C1[1],C1[2],1,-C1[0]*C2[2],-C1[1]*C2[2],-C1[2]*C2[2]},
                          {0,0,0,0,0,0,0,0,D1[0],D1[1],D1[2],1,-D1[0]*D2[2],-D1[1]*D2[2],-D1[2]*D2[2]},
                          {0,0,0,0,0,0,0,0,E1[0],E1[1],E1[2],1,-E1[0]*E2[2],-E1[1]*E2[2],-E1[2]*E2[2]},

            };

            Matrix m1 = new Matrix(a1);


            // The system must have an inverse. For a projective map that requires five source
            // points with no four of them coplanar, and the images must be placed the same way.
            Matrix m2 = Matrix.Inverse(m1);

            

            // The right-hand side lists the image coordinates in the same block order as the rows
            // of a1: all x' values, then all y', then all z'.
            double[,] a2 =
            {
                            {A2[0]},
                            {B2[0]},
                            {C2[0]},
                            {D2[0]},
                            {E2[0]},
                            {A2[1]},
                            {B2[1]},
                            {C2[1]},
                            {D2[1]},
                            {E2[1]},
                            {A2[2]},
                            {B2[2]},
                            {C2[2]},
                            {D2[2]},
                            {E2[2]}
            };

            Matrix m22 = new Matrix(a2);
            // mr is the 15x1 column of unknowns, equal to the inverse of a1 times the column of
            // image coordinates.
            Matrix mr = m2 * m22;
           
            // The 15 unknowns are reshaped into a 4x4 matrix with the last entry fixed at 1, which
            // sets the overall scale of the matrix. Maps that send the origin to infinity would
            // need 0 there and cannot be represented. Example: if every image is its source point
            // plus (0,0,10), the solution is the identity with entry [2,3] equal to 10.
            double[,] a3 =
            {
                            {mr[0,0],mr[1,0],mr[2,0],mr[3,0]},
                            {mr[4,0],mr[5,0],mr[6,0],mr[7,0]},
                            {mr[8,0],mr[9,0],mr[10,0],mr[11,0]},
                            {mr[12,0],mr[13,0],mr[14,0],1}

            };
            Trans = new Matrix(a3);
        }

        //Transformación de un punto 3d con la matriz Trans
        public Point3d Homologia3d(Point3d H)
        {
            // The point is lifted to the homogeneous column (x, y, z, 1), so the fourth column of
            // Trans adds a translation.
            double[,] a3 =
            { 
                {H[0]},
                {H[1]},
                {H[2]},
                {1}
            };
            Matrix m = new Matrix(a3);
            // Trans is only set by Matriz. It stays null until Def5p or Defpar3d has completed, so
            // calling Transforma3d directly first throws MatrizMT here.
            if (Trans == null) throw (new MatrizMT());
            Matrix mr = Trans*m;
            // Dividing by the fourth component w turns the homogeneous result back into ordinary
            // coordinates. The result is finite only for points where w is nonzero. With the
            // translation example above, (1,2,3) becomes (1,2,13,1) and maps to (1,2,13).
            double[,] a4 =
            {
                {mr[0,0]/mr[3,0]},
                {mr[1,0]/mr[3,0]},
                {mr[2,0]/mr[3,0]},
                {mr[3,0]/mr[3,0]}
            };
            // Only the first three entries of a4 are used. The fourth is w/w and is not needed.
            return new Point3d(a4[0, 0], a4[1, 0], a4[2, 0]);
        }


                    //Transformar con matriz 2D
            [CommandMethod("Transforma")]
        public void Transforma()
        {
            // 2D counterpart of Transforma3d that uses Homologia and Trans2. It copies lines and
            // points only, so 3D faces and every other entity type are passed over.
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            PromptSelectionOptions pso = new PromptSelectionOptions();
            pso.MessageForAdding = "\nSeleccione entidades: ";
            pso.AllowDuplicates = false;
            pso.AllowSubSelections = true;
            pso.RejectObjectsFromNonCurrentSpace = true;
            pso.RejectObjectsOnLockedLayers = false;
            PromptSelectionResult selRes = ed.GetSelection(pso);
            if (selRes.Status != PromptStatus.OK) return;
            Transaction tr = db.TransactionManager.StartTransaction();
            using (tr)
            {
                BlockTableRecord btr = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
                foreach (SelectedObject selObj in selRes.Value)
                {
                    // As in Transforma3d, sources are opened read-only and new entities go to the
                    // current space in one transaction that is discarded if anything throws.
                    Entity ent = (Entity)tr.GetObject(selObj.ObjectId, OpenMode.ForRead);

                    //Si entidad LÍNEA
                    Line l = ent as Line;
                    if (l != null)
                    {
                        try
                        {
                            double inc;
                            //Obtención de los puntos extremos de la línea
                            inc = l.EndParam - l.StartParam;
                            Point3d pt1, pt1t, pt2, pt2t;
                            pt1 = l.GetPointAtParameter(l.StartParam);
                            pt1t = Homologia(pt1);
                            // This is the end point of the line, because StartParam plus inc
                            // equals EndParam.
                            pt2 = l.GetPointAtParameter(l.StartParam + inc);
                            pt2t = Homologia(pt2);
                            Line l1 = new Line(pt1t, pt2t);
                            l1.SetDatabaseDefaults();
                            btr.AppendEntity(l1);
                            tr.AddNewlyCreatedDBObject(l1, true);
                        }
                        catch
                        {
                            // A null Trans2 or any other failure while building the line surfaces
                            // as MatrizMT, and none of the copies are committed.
                            throw (new MatrizMT());
                        }
                    }

                    
                    //Si entidad puntual
                    if (ent is DBPoint)
                    {
                        Point3d pt1, pt1t;
                        // Homologia returns z = 0, so the copied point lies on the XY plane even
                        // if the source point had an elevation.
                        pt1 = ((DBPoint)ent).Position;
                        pt1t = Homologia(pt1);
                        DBPoint punto = new DBPoint(pt1t);
                        btr.AppendEntity(punto);
                        tr.AddNewlyCreatedDBObject(punto, true);
                    }
                }
                tr.Commit();
            }
        }



        //Método para generar la matriz de transformación
        public void Matriz2D(Point3d A1, Point3d A2, Point3d B1, Point3d B2, Point3d C1, Point3d C2, Point3d D1, Point3d D2)
        {
           
            // Each row is one equation of x' = (h11 x + h12 y + h13)/(h31 x + h32 y + 1) or the
            // matching equation for y', multiplied out so that it is linear in h11..h13, h21..h23,
            // h31 and h32. Only X and Y are read, so Z of the picked points has no effect.
            // Example: A1 = (0,0) with A2 = (5,0) gives the first row {0,0,1,0,0,0,0,0} with
            // right-hand side 5, so on its own it forces h13 = 5.
            double[,] a1 =
           {   
                          {A1[0],A1[1],1,0,0,0,-A1[0]*A2[0],-A1[1]*A2[0]},
                          {B1[0],B1[1],1,0,0,0,-B1[0]*B2[0],-B1[1]*B2[0]},
                          {C1[0],C1[1],1,0,0,0,-C1[0]*C2[0],-C1[1]*C2[0]},
                          {D1[0],D1[1],1,0,0,0,-D1[0]*D2[0],-D1[1]*D2[0]},                        
                          {0,0,0,A1[0],A1[1],1,-A1[0]*A2[1],-A1[1]*A2[1]},
                          {0,0,0,B1[0],B1[1],1,-B1[0]*B2[1],-B1[1]*B2[1]},
                          {0,0,0,C1[0],C1[1],1,-C1[0]*C2[1],-C1[1]*C2[1]},
                          {0,0,0,D1[0],D1[1],1,-D1[0]*D2[1],-D1[1]*D2[1]}
            };

            Matrix m1 = new Matrix(a1);
            // The 8x8 system must have an inverse. This holds when no three of the four source
            // points are collinear and the images are placed the same way.
            Matrix m2 = Matrix.Inverse(m1);

            double[,] a2 =
            {
                            {A2[0]},
                            {B2[0]},
                            {C2[0]},
                            {D2[0]},
                            {A2[1]},
                            {B2[1]},
                            {C2[1]},
                            {D2[1]}
            };

            Matrix m22 = new Matrix(a2);
            // mr is the 8x1 solution, with x-row unknowns in entries 0-2, y-row unknowns in
            // entries 3-5 and denominator unknowns in entries 6-7.
            Matrix mr = m2 * m22;
           
            // Fixing the corner entry at 1 sets the scale of the homogeneous matrix. Example: if
            // every image is its source shifted by (5,0), this gives the identity with entry [0,2]
            // equal to 5.
            double[,] a3 =
            {
                            {mr[0,0],mr[1,0],mr[2,0]},
                            {mr[3,0],mr[4,0],mr[5,0]},
                            {mr[6,0],mr[7,0],1}
            };
            Trans2 = new Matrix(a3);
        }
       

        //Transformación de un punto 2d con la matriz Trans2
        public Point3d Homologia(Point3d H)
        {
            // The point is lifted to (x, y, 1), and its Z value is ignored.
            double[,] a3 =
            { 
                {H[0]},
                {H[1]},
                {1}
            };
            Matrix m = new Matrix(a3);
            if (Trans2 == null) throw (new MatrizMT());
            Matrix mr = Trans2 * m;
            // Division by the third component w projects back to the plane. With the shift example
            // above, (1,2) becomes (6,2,1) and then (6,2). Points where w is zero do not give
            // finite results.
            double[,] a4 =
            {
                {mr[0,0]/mr[2,0]},
                {mr[1,0]/mr[2,0]},
                {mr[2,0]/mr[2,0]}
            };
            // Z is always set to 0, so 2D transforms flatten geometry onto the XY plane.
            return new Point3d(a4[0, 0], a4[1, 0],0);
        }

        //Método que muestra la matriz Trans en la línea de comandos de AutoCAD
        [CommandMethod("MuestraMatriz")]
        public void muestraMatriz()
        {
            Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            // Prints only the 3D matrix Trans. The 2D matrix Trans2 is never shown. If no 3D
            // definition was made, Trans is null and this throws MatrizMT.
            if (Trans == null) throw (new MatrizMT());
            // Writes the four rows of Trans, one per line, with entries separated by single
            // spaces. Row 3 holds the projective terms and the fixed 1.
            ed.WriteMessage("\n" + Trans[0, 0] + " " + Trans[0, 1] + " " + Trans[0, 2]+" "+Trans[0,3]+"\n" +
                Trans[1, 0] + " " + Trans[1, 1] + " " + Trans[1, 2]+" "+Trans[1,3]+"\n" +
                Trans[2, 0] + " " + Trans[2, 1] + " " + Trans[2, 2]+" "+Trans[2,3]+"\n"+
                Trans[3,0]+ " "+Trans[3,1]+" "+Trans[3,2]+" "+Trans[3,3]);
            ed.WriteMessage(Trans.toArray.ToString());
        }
    }
}
