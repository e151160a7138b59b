using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Homograf.Tests
{
    //Guiones de la línea de comandos de acad.exe con Homograf cargado. Las matrices son estáticas:
    //los tests de esta clase no corren en paralelo.
    public class ComandosTests
    {
        //Cuadrado 2D A, B, C, D y su imagen A', B', C', D' por x' = 12x/w, y' = 12y/w, w = x/2+y/4+1
        static readonly string[] Origen2D = { "0,0", "2,0", "2,2", "0,2" };
        static readonly string[] Imagen2D = { "0,0", "12,0", "9.6,9.6", "0,16" };
        //Tetraedro más el punto E y su imagen por x' = 6x/w, y' = 6y/w, z' = 6z/w, w = (x+y+z)/2+1
        static readonly string[] Origen3D = { "0,0,0", "2,0,0", "0,2,0", "0,0,2", "2,2,2" };
        static readonly string[] Imagen3D = { "0,0,0", "6,0,0", "0,6,0", "0,0,6", "3,3,3" };

        static string Ejecuta(params string[] guion)
        {
            var salida = new StringWriter();
            Console.SetIn(new StringReader(string.Join("\n", guion) + "\n"));
            Console.SetOut(salida);
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            Acad.LineaComandos.Main(new[] { typeof(Homograf).Assembly.Location });
            return salida.ToString();
        }

        static string[] Seguidos(params string[][] partes)
        {
            return partes.SelectMany(p => p).ToArray();
        }

        //Pares alternos: A, A', B, B', ...
        static string[] Pares(string[] origen, string[] imagen)
        {
            return origen.Zip(imagen, (o, i) => new[] { o, i }).SelectMany(p => p).ToArray();
        }

        [Fact]
        public void Def4pTransformaLineasYPuntos()
        {
            string salida = Ejecuta(Seguidos(new[] { "LINE", "0,0", "2,2", "POINT", "1,2", "DEF4P" }, Origen2D, Imagen2D, new[] { "1 2" }));
            Assert.EndsWith("Dibujo:\n1 LINE (0,0,0) (2,2,0)\n2 POINT (1,2,0)\n3 LINE (0,0,0) (9.6,9.6,0)\n4 POINT (6,12,0)\n", salida);
        }

        [Fact]
        public void DefparPideLosPuntosPorPares()
        {
            string salida = Ejecuta(Seguidos(new[] { "POINT", "1,2", "defpar" }, Pares(Origen2D, Imagen2D), new[] { "1" }));
            Assert.EndsWith("Dibujo:\n1 POINT (1,2,0)\n2 POINT (6,12,0)\n", salida);
        }

        [Fact]
        public void Def5pTransformaCarasLineasYPuntos()
        {
            string salida = Ejecuta(Seguidos(new[] { "3DFACE", "0,0,0", "2,0,0", "2,2,0", "0,2,0", "LINE", "0,0,2", "2,2,2", "POINT", "1,1,1", "DEF5P" },
                Origen3D, Imagen3D, new[] { "1 2 3" }));
            Assert.EndsWith("4 3DFACE (0,0,0) (6,0,0) (4,4,0) (0,6,0)\n5 LINE (0,0,6) (3,3,3)\n6 POINT (2.4,2.4,2.4)\n", salida);
        }

        [Fact]
        public void Defpar3dPideLosPuntosPorPares()
        {
            string salida = Ejecuta(Seguidos(new[] { "POINT", "1,1,1", "Defpar3d" }, Pares(Origen3D, Imagen3D), new[] { "1" }));
            Assert.EndsWith("Dibujo:\n1 POINT (1,1,1)\n2 POINT (2.4,2.4,2.4)\n", salida);
        }

        //La cara 3D queda como está y el resultado va a Z=0
        [Fact]
        public void TransformaUsaLaUltimaMatriz2D()
        {
            string salida = Ejecuta(Seguidos(new[] { "LINE", "0,0,5", "2,2,5", "3DFACE", "0,0,0", "2,0,0", "2,2,0", "0,2,0", "DEF4P" },
                Origen2D, Imagen2D, new[] { "", "TRANSFORMA", "1 2" }));
            Assert.EndsWith("2 3DFACE (0,0,0) (2,0,0) (2,2,0) (0,2,0)\n3 LINE (0,0,0) (9.6,9.6,0)\n", salida);
        }

        [Fact]
        public void Transforma3dUsaLaUltimaMatriz3D()
        {
            string salida = Ejecuta(Seguidos(new[] { "POINT", "2,0,0", "DEF5P" }, Origen3D, Imagen3D, new[] { "", "TRANSFORMA3D", "1" }));
            Assert.EndsWith("Dibujo:\n1 POINT (2,0,0)\n2 POINT (6,0,0)\n", salida);
        }

        //Matriz de filas 3 5 1 5 / -2 2 -3 2 / -1 1 0 4 / 0.125 0.25 -0.25 1, sin simetrías que oculten un índice
        [Fact]
        public void MuestraMatrizEscribeLaMatriz3D()
        {
            string salida = Ejecuta(Seguidos(new[] { "DEF5P" }, Origen3D, new[] { "5,2,4", "8.8,-1.6,1.6", "10,4,4", "14,-8,8", "18.4,-3.2,3.2", "", "MUESTRAMATRIZ" }));
            double[] escrita = Regex.Matches(salida.Substring(salida.IndexOf("MUESTRAMATRIZ")), @"-?[\d.]+(E-?\d+)?").Cast<Match>()
                .Take(16).Select(m => Math.Round(double.Parse(m.Value), 9)).ToArray();
            Assert.Equal(new[] { 3, 5, 1, 5, -2, 2, -3, 2, -1, 1, 0, 4, 0.125, 0.25, -0.25, 1 }, escrita);
        }

        //Cancelada la primera o la última solicitud, no se pide la selección ni se dibuja nada
        [Theory]
        [InlineData("DEF4P", 8, 7)]
        [InlineData("DEFPAR", 8, 7)]
        [InlineData("DEF5P", 10, 9)]
        [InlineData("DEFPAR3D", 10, 9)]
        [InlineData("DEF4P", 8, 0)]
        [InlineData("DEFPAR", 8, 0)]
        [InlineData("DEF5P", 10, 0)]
        [InlineData("DEFPAR3D", 10, 0)]
        public void CancelarUnPuntoTerminaElComando(string comando, int puntos, int cancelado)
        {
            string salida = Ejecuta(Seguidos(new[] { "LINE", "0,0", "2,2", comando }, Enumerable.Repeat("1,1", cancelado).ToArray(), new[] { "" },
                Enumerable.Repeat("1,1", puntos - 1 - cancelado).ToArray(), new[] { "1" }));
            Assert.DoesNotContain("Seleccione", salida);
            Assert.EndsWith("Dibujo:\n1 LINE (0,0,0) (2,2,0)\n", salida);
        }

        [Theory]
        [InlineData("TRANSFORMA")]
        [InlineData("TRANSFORMA3D")]
        public void SeleccionVaciaTerminaElComando(string comando)
        {
            string salida = Ejecuta("LINE", "0,0", "2,2", comando, "");
            Assert.DoesNotContain("Error", salida);
            Assert.EndsWith("Dibujo:\n1 LINE (0,0,0) (2,2,0)\n", salida);
        }

        //Sin matrices, la línea y el punto dan MatrizMT en TRANSFORMA3D y TRANSFORMA, y MUESTRAMATRIZ también
        [Fact]
        public void SinMatricesNoSeTransformaNiSeMuestra()
        {
            typeof(Homograf).GetField("Trans", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(Homograf).GetField("Trans2", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            string salida = Ejecuta("LINE", "0,0", "2,2", "POINT", "1,1", "TRANSFORMA3D", "1", "TRANSFORMA3D", "2", "TRANSFORMA", "2", "MUESTRAMATRIZ");
            Assert.Equal(4, Regex.Matches(salida, "\nError: Matriz transformacion no existe! Introduzca los pares de puntos con defpar,defpar3d, def4p o def5p").Count);
            Assert.Contains("MUESTRAMATRIZ\nError: Matriz", salida);
            Assert.EndsWith("Dibujo:\n1 LINE (0,0,0) (2,2,0)\n2 POINT (1,1,0)\n", salida);
        }

        //Con los puntos imagen iguales a los de origen la matriz 2D es la identidad
        [Fact]
        public void ParesIgualesDanLaIdentidad()
        {
            string salida = Ejecuta(Seguidos(new[] { "POINT", "2,1", "DEF4P" }, Origen2D, Origen2D, new[] { "1" }));
            Assert.EndsWith("Dibujo:\n1 POINT (2,1,0)\n2 POINT (2,1,0)\n", salida);
        }
    }
}
