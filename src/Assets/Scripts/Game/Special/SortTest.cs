/*
 * Holds two in-place integer sorts that log the sorted array. Start runs only the alternating
 * bubble sort on the fixed field array.
 */
using UnityEngine;

public class SortTest : MonoBehaviour
{
    /// <summary>
    /// With six elements, BubbleSort's outer loop starts at i = 5.
    /// </summary>
    private int[] Array = {109,78,5,233,159,0 };
    // Use this for initialization
    void Start()
    {
        BubbleSort(Array);
    }

    //交换数组中的两个数据
    private void Exchange(int[] array, int before, int after)
    {
        int temp = array[before];
        array[before] = array[after];
        array[after] = temp;
    }

    //冒泡排序
    /// <summary>
    /// 先从前往后进行判断和互换，再从后往前判断和互换，一直加一排除已经排好的元素
    /// </summary>
    /// <param name="array"></param>
    public void BubbleSort(int[] array)
    {
        bool flag;
        int count = 0, start = 0;
        // The outer loop allows at most Length - 1 passes, and each pass's direction follows the
        // parity of i. For six elements, i = 5 is odd, so the first pass runs backward. For
        // {109,78,5,233,159,0}, that pass carries 0 to index 0, and start becomes 1.
        for (int i = array.Length - 1; i > 0; i--)
        {
            flag = true;
            if (i % 2 == 0)
            {
                // The forward pass pushes the largest unsorted value to the end, then count grows
                // so the next pass stops one place earlier.
                for (int j = start; j < array.Length - 1 - count; j++)
                {
                    if (array[j] > array[j + 1])
                    {
                        Exchange(array, j, j + 1);
                        flag = false;
                    }
                }
                // A pass with no swaps means the range is sorted, so the loop ends early.
                if (flag)
                {
                    break;
                }
                count++;
            }
            else
            {
                // The backward pass pulls the smallest unsorted value to index start, then start
                // grows.
                for (int j = array.Length - 1 - count; j > start; j--)
                {
                    if (array[j] < array[j - 1])
                    {
                        Exchange(array, j, j - 1);
                        flag = false;
                    }
                }
                if (flag)
                {
                    break;
                }
                start++;
            }
        }
        for (int i = 0; i < array.Length; i++)
        {
            Debug.Log(array[i]);
        }
    }
    //选择排序
    /// <summary>
    /// 首先找到最大的元素，将其跟排好序的最后一个元素进行交换
    /// </summary>
    /// <param name="array"></param>
    public void SelectSort(int[] array)
    {
        int index;
        int max;
        for (int i = 0; i < array.Length; i++)
        {
            // Each pass scans only the unsorted prefix [0, Length - i). The strict < keeps the
            // first of equal maxima.
            index = 0;
            max = array[0];
            for (int j = 1; j < array.Length - i; j++)
            {
                if (max < array[j])
                {
                    index = j;
                    max = array[j];
                }
            }
            // The maximum goes to the last unsorted slot; when it is already there, the swap is
            // with itself. An empty array skips the loop, so array[0] is never read.
            Exchange(array, index, array.Length - i - 1);
        }

        for (int i = 0; i < array.Length; i++)
        {
            Debug.Log(array[i]);
        }
    }
}
