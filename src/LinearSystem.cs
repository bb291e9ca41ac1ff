using System;

//This file contains to solve a set of simultaneous equations
namespace ClassLib
{
	/// <summary>
	/// Summary description for LinearSystem.
	/// </summary>
    public class LinearSystem
    {
        /// <summary>
        /// Solves a set of simultaneous equations.
        /// </summary>
        /// <param name="a">The input coefficients. To be destroyed on exit.</param>
        /// <param name="b">Input is the constant term. Output is the results (x).</param>
        /// <returns>true if successful, false if unable to solve.</returns>
        /// <remarks>
        /// a and b is destroyed on exit.
        /// b is also the output parameter (x).
        /// a must be a square matrix.
        /// a and b must have same length.
        /// </remarks>
        public static bool Solve(/* in, destroyed */ double[,] a, /* in, out */ double[] b)
		{
			if (a == null)
				return false;
			if (b == null)
				return false;
			int n = a.GetLength(0);
			int d1 = a.GetLength(1);
			// Empty, non-square or size-mismatched input gives false, with a and b left unchanged.
			if (n == 0 || n != d1)
				return false;
			if (n != b.GetLength(0))
				return false;

			bool success = true;
			try
			{
				//
				// Reference: Algorithm 6.6, p. 188
				//
				double maxVal, temp;
				int i,j;
				int rowMax;
				for (i=0; i<n-1; i++)
				{
					// partial pivoting 
					maxVal = Math.Abs(a[i,i]);
					rowMax = i;
					// The row with the largest magnitude in column i is chosen as pivot to keep
					// multipliers at most 1 in size.
					for (j=i; j<n; j++)
					{
						temp = Math.Abs(a[j,i]);
						if (temp > maxVal)
						{
							maxVal = temp;
							rowMax = j;
						}
					}
					if (rowMax != i)
					{
						for (int k=0; k<n; k++)
						{
							temp = a[i,k];
							a[i,k] = a[rowMax,k];
							a[rowMax,k] = temp;
						}
						// b is swapped together with the rows, so the forward pass below can work
						// without a separate permutation.
						temp = b[i];
						b[i] = b[rowMax];
						b[rowMax] = temp;
					}
					// there should be no or possibly a very small value here
					if (a[i,i] != 0.0) 
					{
						// subtraction of multiples of pivotal row 
						for (int ii=i+1; ii<n; ii++)
							a[ii,i] /= a[i,i];
						for (int k=i+1; k<n; k++)
						{
							for (int h=i+1; h<n; h++)
								a[h,k] -= a[h,i] * a[i,k];
						}
					}
					else
					{
						// matrix is singular, just return
						success = false;
						break;
					}
				}
				// On a singular pivot, a and b have already been partly changed before false is
				// returned. The last pivot is only known once elimination is done.
				if (!success || a[n-1,n-1] == 0.0)
					return false;
				// Forward substitution with the unit-lower part (its diagonal of 1 is implied),
				// then back substitution with U.
				for (i=1; i<n; i++)
				{
					temp = b[i];
					for (j=0; j<=i-1; j++)
						temp -= a[i,j] * b[j];
					b[i] = temp;
				}
				for (i=n-1; i>=0; i--)
				{
					temp = b[i];
					for (j=i+1; j<n; j++)
						temp -= a[i,j] * b[j];
					b[i] = temp / a[i,i];
				}
			}
			catch
			{
				return false;
			}
			return true;
		}//LinearSystem.Solve Version 1

        /// <summary>
        /// Solves a set of simultaneous equations using LU Decomposition.
        /// </summary>
        /// <note>Use this method if you have to solve several systems with the same left side
        /// (same matrix a), because calculating the LU Decomposition can
        /// be factored out. First call LUDecomposition, then call this function as many times
        /// as you have different right side vectors.</note>
        /// <param name="a">matrix</param>
        /// <param name="perm">Permutation matrix</param>
        /// <param name="b">Vector</param>
        /// <returns>True on success, false on error.</returns>
        public static bool Solve(/* in */ double[,] a, /* in */ int[] perm, /* in, out */ ref double[] b)
        {
            double temp = 0.0;

            // Parameter checking
            int n = a.GetLength(0);
            if (n != a.GetLength(1))
                return false;
            if (n != perm.GetLength(0))
                return false;
            if (n != b.GetLength(0))
                return false;
            if (n == 0)
                return false;

            try
            {
                int i;

                // forward substitution
                for (i = 0; i < n; i++)
                {
                    // Row swaps are applied to b in the same order LUDecomposition made them, one
                    // step per row, in step with forward substitution.
                    int p = perm[i];
                    temp = b[p];
                    b[p] = b[i];
                    for (int j = 0; j <= i - 1; j++)
                        temp -= a[i, j] * b[j];
                    b[i] = temp;
                }
                // back substitution
				for (i=n-1; i>=0; i--)
				{
					temp = b[i];
					for (int j=i+1; j<n; j++)
						temp -= a[i,j] * b[j];
					b[i] = temp / a[i,i];
				}
            }
            catch
            {
                return false;
            }
            return true;
        }//LinearSystem.solve Version 2

        /// <summary>
        /// Calculates the inverse of a matrix.
        /// </summary>
        /// <param name="a">in: the matrix to invert, destroyed on exit</param>
        /// <returns>The inverse of the passed in matrix, or null if not successful.</returns>
        public static double[,] Inverse(/* in destroyed */ double[,] a)
        {
            int n = a.GetLength(0);
            if (n != a.GetLength(1))
                return null;

            int[] perm = new int[n];
            double[] x = new double[n];
            int sign = 0;
            bool regularA = true;
            double[,] invA = null;

            if (perm != null && x != null)
            {
                // A false return or a singular flag gives null; a is left overwritten by the
                // decomposition either way.
                if (LUDecomposition(a, ref perm, ref sign, ref regularA))
                {
                    if (regularA)
                    {
                        invA = new double[n, n];
                        // Column i of the inverse is the solution for the i-th unit vector.
                        // Example for n=2: first x=(1,0), then x=(0,1).
                        for (int i = 0; i < n; i++)
                        {
                            for (int j = 0; j < n; j++)
                                x[j] = 0.0;
                            x[i] = 1.0;
                            Solve(/* in, out */ a, /* in */ perm, /* in, out */ ref x);

                            for (int j = 0; j < n; j++)
                                invA[j, i] = x[j];
                        }
                    }
                }
            }
            return invA;
        }//LinearSystem.Inverse

        /// <summary>
        /// Solves a fixed 3x3 case and multiplies the result back by the original matrix, but keeps
        /// nothing from that product.
        /// </summary>
        public static void TestLinearSystemSolver()
        {
            int N = 3;
            double[,] A = new double[N, N];
            double[,] Aorig = new double[N, N];
            double[] x = new double[N];
            double[] b = new double[N];

            // Test Case
            A[0, 0] = 0.1; A[0, 1] = 4.0; A[0, 2] = 3.0;
            A[1, 0] = 1.0; A[1, 1] = 4.0; A[1, 2] = 3.0;
            A[2, 0] = 1.0; A[2, 1] = 4.0; A[2, 2] = 8.1;
            x[0] = 13.1555; x[1] = 19.0; x[2] = 17.1;
            for (int i = 0; i < N; i++)
            {
                for (int j = 0; j < N; j++)
                    Aorig[i, j] = A[i, j];
                b[i] = x[i];
            }

            Solve(A, x);

            for (int i = 0; i < N; i++)
            {
                double temp = 0.0;
                for (int j = 0; j < N; j++)
                {
                    temp += Aorig[i, j] * x[j];

                }

            }

        }

        /// <summary>
        /// Calculates the LU-Decomposition for a given matrix
        /// </summary>
        /// <note>This calculation is needed for calculating determinants and inverses.
        /// For a given matrix, this method calculates a permutation matrix and a
        /// matrix A', which is the Permutation Matrix multiplied by the given matrix.
        /// Then, A' is decomposed into a lower and an upper triangle matrix (LU Decomposition).
        /// 
        /// The given matrix will be changed on exit, such that the lower triangle matrix
        /// containf all the elements in it, except diagonal elemtns which are always 1.0.
        /// The diagonal elements is part of the upper triangle matrix which will result
        /// from the decomposition.
        /// The upper triangle matrix also is changed with resect to the original matrix,
        /// which reflects the permutation matrix.
        /// </note>
        /// <param name="a">matrix to decompose, will be changed on exit</param>
        /// <param name="perm">The permutation vector used for permutation in 
        /// LU Decomposition </param>
        /// <param name="permSign">Permutation Sign, +1 or -1, depending on if the
        /// number of permutations is even or not. Used for calculating determinants.</param>
        /// <param name="regularA">Flag to indicate whether matrix is regular</param>
        /// <returns></returns>
        private static bool LUDecomposition(/* in destroyed */ double[,] a, ref /* out */ int[] perm, ref /* out */ int permSign, ref /* out */ bool regularA)
        {
            // Initialization
            permSign = 1;
            int dim = a.GetLength(0);
            int d1 = a.GetLength(1);

            // Check if input parameter valid
            if (dim == 0 || dim != d1)
                return false;

            regularA = true;

            /*
             * Now comes the big calculation:
             * A Permutation matrix P will be used, which is multiplied with A to
             * reduce the chance of division by small numbers. Actually, this would
             * not be necessary if using higher precision for calculations.
             * At this stage, the permutation matrix is stored in perm[], since it
             * is a special situation where just a vector suffices.
             * For each elements of A (A'), an LU decomposition is calculated.
             */
            for (int j = 0; j < dim - 1; j++)
            {
                double max = Math.Abs(a[j, j]);
                int nMax = j;
                for (int i = j; i < dim; i++)
                {
                    double t = Math.Abs(a[i, j]);
                    if (t > max)
                    {
                        max = t;
                        nMax = i;
                    }
                }

                if (nMax != j)
                {
                    for (int k = 0; k < dim; k++)
                    {
                        double t = a[j, k];
                        a[j, k] = a[nMax, k];
                        a[nMax, k] = t;
                    }

                    // Each row swap flips the sign, so a determinant is permSign times the product
                    // of U's diagonal.
                    permSign = -permSign;
                }

                // perm[j] records the row swapped into row j at step j. It is a sequence of swaps
                // to apply in order, not the final row order.
                perm[j] = nMax;

                if (a[j, j] != 0.0)
                {
                    for (int i = j + 1; i < dim; i++)
                        a[i, j] /= a[j, j];

                    for (int i = j + 1; i < dim; i++)
                    {
                        for (int k = j + 1; k < dim; k++)
                        {
                            // The indices run so that the updated entry is a[k,i] with k and i
                            // both above j, which covers the same trailing submatrix as the other
                            // Solve.
                            a[k, i] -= a[k, j] * a[j, i];
                        }
                    }
                }
                else
                {
                    // The matrix is singular; report it through regularA.
                    regularA = false;
                }
            }

            // The last row has no pivot step, so it maps to itself; a zero on its diagonal still
            // makes the matrix singular.
            perm[dim - 1] = dim - 1;
            if (a[dim - 1, dim - 1] == 0.0)
                regularA = false;

            return true;
        }//LinearSystem.LUDecomposition

    }//LinearSystem class
}//ClassLib namespace
