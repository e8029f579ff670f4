/*
 * Drawing surface contract with primitives for points, lines, circles, text and images, plus an
 * error code enum for layer naming.
 */
namespace LORVAREL.Core.Alice.Materials
{
	public enum AliceExceptionCode
	{
		LayerNameNotAvailable
	}

	public interface ICanvas
	{
		void DrawPoint( float x, float y, Paint paint );
		void DrawLine( float x1, float y1, float x2, float y2, Paint paint );
		/// <summary>
		/// Circles take separate paints for fill and outline.
		/// </summary>
		void DrawCircle( float x, float y, float r, Paint fill, Paint outline );

		void DrawText( float x, float y, Font font, string text );

		void DrawImage( System.Drawing.Rectangle size, object img );
	}
}
