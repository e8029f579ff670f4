/*
 * Holds one picture with its employee, assignment, customer and path, plus captions, a signature,
 * type and notes. It is created fresh, from a local PicturesItem, or from a FileDefinition. The
 * last two mark it as saved and uploaded and keep the source in LocalDB or Claire.
 */
using LORVAREL.Core.Materials;
using LORVAREL.Core.Materials.Cloud;
using LORVAREL.Core.Materials.Media;
using LORVAREL.Core.Util;
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.Media;
using System;
using System.Collections.Generic;
using System.IO;

namespace LORVAREL.Core.Model
{
	public class PicturesModel
	{
		public int EmployeeNumber
		{
			get;
		}

		public int AssignmentID
		{
			get;
		}

		public int Customer
		{
			get;
		}

		public string DocumentID
		{
			get;
			set;
		}

		public string Path
		{
			get;
		}

		/// <summary>
		/// Starts with one empty caption.
		/// </summary>
		public List<PictureText> PictureTexts
		{ 
			get;
		} = new List<PictureText>()
		{
			new PictureText()
		};

		public Sign Sign
		{
			get;
		} = new Sign();

		public PictureType Type
		{
			get;
			set;
		}

		public string Notes
		{
			get;
			set;
		}

		public bool IsSaved
		{
			get;
			set;
		}

		public bool IsUploaded
		{
			get;
			set;
		}

		public FileDefinition Claire
		{
			get;
			set;
		}

		public PicturesItem LocalDB
		{
			get;
			set;
		}

		public PicturesModel(int employee, int assignment, int customer, string path)
		{
			EmployeeNumber = employee;
			AssignmentID = assignment;
			Customer = customer;

			Path = path;
		}

		public PicturesModel(PicturesItem pic) : this(pic.EmployeeNumber, pic.AssignmentID, pic.Customer, pic.Path)
		{
			LocalDB = pic;

			Notes = pic.Description;

			// The stored int is cast straight to the enum without a range check.
			Type = (PictureType)pic.PictureType;

			// A picture loaded from the local database counts as both saved and uploaded.
			IsUploaded = IsSaved = true;
		}

		public PicturesModel(FileDefinition file, int employee, int assignment, int customer, string path) : this(employee, assignment, customer, path)
		{
			Claire = file;
			Notes = file.Notes;

			IsUploaded = IsSaved = true;
		}
	}
}
