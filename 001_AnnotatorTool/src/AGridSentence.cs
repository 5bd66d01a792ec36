/*
 * Holds one sentence of the annotation grid: each source token is wrapped in an AGridToken, and
 * the sentence keeps a list of annotation variants, one of which is current. Annotation uses go
 * into the current variant. CreateRowParts splits the tokens into display-row runs and builds one
 * variant part per variant that exists at that moment, so variants must be added before it runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LibManufakturzysta.Struct;
using System.Windows.Forms;
using Manufakturzysta;
using Manufakturzysta.Annotations;

namespace AnnotatorTool
{
	public class AGridSentence : AGridBase
	{
		public List<AGridToken> agTokens = null;
		public List<AGridVariant> agVariants = null;
		private int _currentVariantNo = -1;

		/// <summary>
		/// The getter repairs the stored index and keeps the result. With no variants it becomes
		/// -1, and past the end or at -1 it becomes 0. For example, 3 variants and a stored 5 yield
		/// 0.
		/// </summary>
		public int CurrentVariantNo
		{
			get
			{
				if (agVariants.Count == 0)
					_currentVariantNo = -1;
				else
					if (_currentVariantNo >= agVariants.Count)
						_currentVariantNo = 0;
					else
						if (_currentVariantNo == -1 && agVariants.Count > 0)
							_currentVariantNo = 0;

				return _currentVariantNo;
			}
			set { _currentVariantNo = value; }
		}

		private object obj = null;
		public object Object
		{
			get
			{
				return this.obj;
			}
		}

		public AGridSentence(AGrid grid, Sentence sentence)
			: base(grid)
		{
			obj = sentence.Object;
			System.Collections.Generic.List<LibManufakturzysta.Struct.Token> tokens = sentence.Tokens;

			this.agTokens = new System.Collections.Generic.List<AGridToken>();
			for (int i = 0; i < tokens.Count; i++)
			{
				AGridToken agToken = new AGridToken(tokens[i], this);
				this.agTokens.Add(agToken);
			}
			this.agVariants = new System.Collections.Generic.List<AGridVariant>();
		}

		/// <summary>
		/// A sentence without variants first gets an empty one, so the use always lands in a
		/// current variant.
		/// </summary>
		public AGridAnnUse AddAnnotationUse(AnnotationUse anuse)
		{
			if (this.agVariants.Count == 0)
			{
				AGridVariant agVariant = new AGridVariant(this);
				this.agVariants.Add(agVariant);
				this.CurrentVariantNo = 0;
			}
			return this.agVariants[this.CurrentVariantNo].AddAnnotationUse(anuse);
		}

		public void ReorderAnnotations()
		{
			for (int i = 0; i < this.agVariants.Count; i++)
				this.agVariants[i].ReorderAnnotations();
		}

		public override string ToString()
		{
			if (this.agTokens.Count == 0)
				return "[empty]";
			return this.agTokens[0].token.Id + ":" + this.agTokens[this.agTokens.Count - 1].token.Id;
		}

		/// <summary>
		/// The new variant gets one row before its uses are added, and the current variant number
		/// is not changed.
		/// </summary>
		internal void AddVariant(List<AnnotationUse> annuses)
		{
			AGridVariant agVariant = new AGridVariant(this);

			AGridVariantRow agVariantRow = new AGridVariantRow(agVariant);
			agVariant.agVariantRows.Add(agVariantRow);

			for (int i = 0; i < annuses.Count; i++)
				agVariant.AddAnnotationUse(annuses[i]);

			this.agVariants.Add(agVariant);

		}

		public void CreateRowParts()
		{
			List<DGridRowPart> dgRowParts = new List<DGridRowPart>();

			// A run ends at a token with no next token in its row, or at the last token. For 5
			// tokens where token 2 has no next, the parts cover tokens 0–2 and 3–4, each on its
			// last token's row.
			for (int token_row_start = 0, i = 0; i < this.agTokens.Count; i++)
				if (this.agTokens[i].anTokenNextInRow == null || i + 1 == this.agTokens.Count)
				{
					int dgRowNumber = this.agTokens[i].dgRowNo;

					DGridRowPart dgRowPart = new DGridRowPart(grid.dgRows[dgRowNumber], this.agTokens[token_row_start], this.agTokens[i]);
					for (int j = 0; j < this.agVariants.Count; j++)
					{
						DGridVariantPart dgVariantPart = new DGridVariantPart(dgRowPart, this.agVariants[j], 0, j, this.agTokens[token_row_start], this.agTokens[i]);
						dgRowPart.AddVariantPart(dgVariantPart);
					}
					grid.dgRows[dgRowNumber].AddRowPart(dgRowPart);

					token_row_start = i + 1; //	next time we go from the next one
				}
		}

		/// <summary>
		/// Stops at the first variant that reports the use deleted, and returns false if none does.
		/// </summary>
		internal bool DeleteAnnotationUse(AnnotationUse annuse)
		{
			bool deleted = false;

			for (int variant = 0; variant < this.agVariants.Count && !deleted; variant++)
			{
				deleted = this.agVariants[variant].DeleteAnnotationUse(annuse);
			}

			return deleted;
		}

	}
}
